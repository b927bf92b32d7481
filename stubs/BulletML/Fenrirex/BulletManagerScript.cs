/*
 * Replaces the missing BulletManagerScript of the Fenrirex.BulletML Unity wrapper: the scene's one
 * bullet manager, which makes the bullets that patterns fire, hands them to whoever shows them
 * (OnBulletSpawned) and removes them (OnBulletDestroyed), both answered by the game's
 * EnemyBulletPool, and gives $rank and where the hero is. Written from its callers in
 * src/ (GameController, EnemySpawner, EnemyBulletPool, BulletObject, the task files).
 */
using System;
using BulletMLLib;
using UnityEngine;

namespace Fenrirex.BulletML {
    public class BulletManagerScript : MonoBehaviour, IBulletManager {
        public static BulletManagerScript Instance;

        public BulletBank bulletBank;
        // Feeds $rank.
        public float gameDifficulty;
        // World units a frame for one pattern speed unit.
        public float scale = 0.02f;

        public event Func<BulletObject, string, BulletScript> OnBulletSpawned;
        public event Action<Bullet> OnBulletDestroyed;

        // The hero: the GameObject tagged "Player".
        private Transform player;

        void Awake()
        {
            Instance = this;
        }

        public float Rank {
            get { return gameDifficulty; }
        }

        public BulletBankEntry GetBulletPrefabFromBank(string name)
        {
            return bulletBank.bullets.Find(entry => entry.name == name);
        }

        public Bullet CreateBullet(Bullet source)
        {
            BulletObject bullet = new BulletObject(this, null);
            bullet.Scale = scale;
            bullet.OnBulletSpawned += Spawned;
            return bullet;
        }

        private void Spawned(BulletObject bullet, string bulletName)
        {
            OnBulletSpawned(bullet, bulletName).Bullet = bullet;
        }

        public void RemoveBullet(Bullet bullet)
        {
            OnBulletDestroyed(bullet);
        }

        public Vector2 PlayerPosition(Bullet bullet)
        {
            if (player == null) {
                player = Array.Find(FindObjectsOfType<Transform>(), t => t.CompareTag("Player"));
            }
            return player == null ? Vector2.zero : (Vector2)player.position;
        }

        // Nothing in the game listens for a pattern's <trigger>.
        public void Trigger(Bullet bullet, string flag)
        {
        }
    }
}
