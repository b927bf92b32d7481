/*
 * A repeat step whose only setup, on initialization, is a full HardReset for the given bullet.
 */
using UnityEngine;

namespace BulletMLLib {
    public class RepeatTask : BulletMLTask {
        public RepeatTask(RepeatNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override void InitTask(Bullet bullet)
        {
            HardReset(bullet);
        }
    }
}
