/*
 * Replaces the missing BulletSourceScript of the Fenrirex.BulletML Unity wrapper: the part of an
 * enemy that reads its pattern file (xmlFile) and, while enabled, runs the pattern's top actions
 * one step a frame from where the enemy stands. Written from its callers in src/ (MinionSpawner,
 * EnemyController, TopBullet).
 */
using BulletMLLib;
using UnityEngine;

namespace Fenrirex.BulletML {
    public class BulletSourceScript : MonoBehaviour {
        public TextAsset xmlFile;

        private BulletMLNode pattern;
        private TopBullet rootBullet;

        public void ReadConfig()
        {
            pattern = BulletMLNode.Parse(xmlFile.text);
        }

        public void Reset()
        {
            rootBullet = new TopBullet(BulletManagerScript.Instance, this);
            rootBullet.InitTopNode(pattern);
        }

        // Starts the top actions again from the beginning; they do not loop by themselves.
        public void StartShooting()
        {
            Reset();
        }

        void Update()
        {
            if (rootBullet == null) {
                return;
            }
            rootBullet.X = transform.position.x;
            rootBullet.Y = transform.position.y;
            rootBullet.Update();
        }
    }
}
