/*
 * On its first run, asks the bullet's own manager to remove the bullet, then reports the step as
 * ended without marking TaskFinished.
 */
using UnityEngine;

namespace BulletMLLib {
    public class VanishTask : BulletMLTask {
        public VanishTask(VanishNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override ERunStatus Run(Bullet bullet) {
            IBulletManager bulletManager = bullet.MyBulletManager;
            bulletManager.RemoveBullet(bullet);

            // End when finished
            return ERunStatus.End;
        }
    }
}
