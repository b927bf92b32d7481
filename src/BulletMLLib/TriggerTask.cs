/*
 * Reads the node's text as a flag during setup, then on its single run passes the bullet and that
 * flag to the bullet's manager and ends.
 */
using UnityEngine;

namespace BulletMLLib {
    public class TriggerTask : BulletMLTask {
        public TriggerTask(TriggerNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        private string Flag { get; set; }

        protected override void SetupTask(Bullet bullet) {
            Flag = Node.Text;
        }

        public override ERunStatus Run(Bullet bullet) {
            bullet.MyBulletManager.Trigger(bullet, Flag);
            TaskFinished = true;

            return ERunStatus.End;
        }
    }
}
