/*
 * A speed-setting step whose only code passes its speed node and owner to the base task.
 */
using UnityEngine;

using BulletMLLib;

namespace BulletMLLib {
    public class SetSpeedTask : BulletMLTask {
        public SetSpeedTask(SpeedNode node, BulletMLTask owner)
            : base(node, owner)
        {
        }
    }
}
