/*
 * A root bullet whose position starts at the origin and is held in a Vector2 that X and Y map
 * onto; it keeps the BulletSourceScript it was built with, set only in the constructor, and does
 * nothing on initialization.
 */
using BulletMLLib;
using UnityEngine;

namespace Fenrirex.BulletML {
    public class TopBullet : Bullet {
        public Vector2 position;

        public TopBullet(IBulletManager bulletManager, BulletSourceScript parent) : base(bulletManager)
        {
            position = Vector2.zero;
            Parent = parent;
        }

        public override void InitBullet()
        {
        }

        public BulletSourceScript Parent { get; private set; }

        public override float X {
            get { return position.x; }
            set {
                position.x = value;
            }
        }
        
        public override float Y {
            get { return position.y; }
            set {
                position.y = value;
            }
        }
    }
}
