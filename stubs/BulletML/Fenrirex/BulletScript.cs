/*
 * Replaces the missing BulletScript of the Fenrirex.BulletML Unity wrapper: the part of a bullet's
 * GameObject that moves its BulletML bullet each frame, turns the sprite along its way when
 * autoRotation is set, and has the manager remove it once it leaves the main camera's view.
 * Written from its callers in src/ (EnemyBulletPool, RevengeKill, BulletObject).
 */
using UnityEngine;

namespace Fenrirex.BulletML {
    public class BulletScript : MonoBehaviour {
        public bool autoRotation = true;
        public bool DestroyWhenOutOfScreen = true;

        private BulletObject bullet;

        public BulletObject Bullet {
            get { return bullet; }
            set {
                bullet = value;
                bullet.Parent = gameObject;
            }
        }

        void Update()
        {
            if (bullet == null) {
                return;
            }
            bullet.Update();
            transform.position = bullet.position;
            if (autoRotation) {
                transform.rotation = Quaternion.Euler(0, 0, -bullet.Direction * Mathf.Rad2Deg);
            }
            if (DestroyWhenOutOfScreen && gameObject.activeSelf && IsOutOfScreen(bullet.position)) {
                bullet.MyBulletManager.RemoveBullet(bullet);
            }
        }

        // As GameController.IsOutOfScreen: beyond the corners of the main camera's view.
        private static bool IsOutOfScreen(Vector2 position)
        {
            if (Camera.main == null) {
                return false;
            }
            Vector2 max = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
            return position.x < -max.x || position.x > max.x || position.y < -max.y || position.y > max.y;
        }
    }
}
