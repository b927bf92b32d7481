/*
 * A direction-setting step that adds nothing beyond its base task constructor.
 */
using UnityEngine;

namespace BulletMLLib {

    public class SetDirectionTask : BulletMLTask {
        public SetDirectionTask(DirectionNode node, BulletMLTask owner)
            : base(node, owner)
        {
        }
    }
}
