/*
 * A script-driven bullet that keeps its position in a Unity Vector2 and remembers a parent
 * GameObject; its X and Y overrides read and write that vector directly.
 */
using System;
using BulletMLLib;
using UnityEngine;

namespace Fenrirex.BulletML {
    public class BulletObject : Bullet {
        public Vector2 position;
        public event Action<BulletObject, string> OnBulletSpawned;
        public BulletObject(IBulletManager bulletManager, GameObject parent) : base(bulletManager)
        {
            Parent = parent;
        }

        /// <summary>
        /// Raises OnBulletSpawned with the bullet's label; with no subscribers, the null check
        /// makes initialization do nothing.
        /// </summary>
        public override void InitBullet()
        {
            if(OnBulletSpawned != null)
                OnBulletSpawned(this, this.Label);
        }

        public GameObject Parent { get; set; }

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
