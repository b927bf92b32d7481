/*
 * Pauses a bullet's script for a duration read from the node at setup, counting down by the
 * bullet's time speed on each run.
 */
using UnityEngine;

namespace BulletMLLib {
    public class WaitTask : BulletMLTask {
        public WaitTask(WaitNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        private float Duration { get; set; }

        protected override void SetupTask(Bullet bullet) {
            Duration = Node.GetValue(this);
        }

        public override ERunStatus Run(Bullet bullet) {
            Duration -= 1.0f * bullet.TimeSpeed;

            // Zero still stops, so a duration of 2 at speed 1 stops twice and ends on the third
            // run.
            if (Duration >= 0.0f) {
                return ERunStatus.Stop;
            }
            TaskFinished = true;

            return ERunStatus.End;
        }
    }
}
