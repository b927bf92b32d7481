/*
 * Lazily created singleton that turns WaveConfig entries into live enemies. SpawnMinions runs once
 * per subwave: it spawns every config tagged with that subwave at its first movement destination,
 * wires its bullet pattern, raises health by difficulty and registers it in AliveEnemies.
 * IntroduceBoss places the wave's first enemy in the inactive tile container for the boss
 * introduction, without registering it.
 */
using UnityEngine;
using Fenrirex.BulletML;

public class MinionSpawner : EnemySpawner {
    public static MinionSpawner instance;
    public MinionSpawner() {}


    public static MinionSpawner Instance {
        get {
            if (instance == null) {
                instance = new MinionSpawner();
            }
            return instance;
        }
    }

    public void IntroduceBoss(WaveConfig bossConfig) {
        // Only the first config is used; it is treated as the boss.
        EnemyConfig e = bossConfig.EnemyConfigs[0];
        GameObject enemy = GameController.Instance.GetEnemyPrefabByName(e.type).Spawn();
        EnemyController enemyController = enemy.GetComponent<EnemyController>();
        enemyController.enemyConfig           = e;
        enemyController.bossIntroduction      = true;

        enemyController.initialize(e.health, e.name, true, true);
        enemyController.Reset(true);
        enemy.transform.SetParent(TileGenerator.Instance.GetInactiveContainer());
        // Local position inside the inactive container, not a world position.
        enemy.transform.localPosition = new Vector3(0, 1.2f, 0);
    }

    public int SpawnMinions(WaveConfig waveConfig, int currentSubwave, int difficulty) {
        int spawnedCount = 0;
        for (int j = 0; j < waveConfig.EnemyConfigs.Count; j++) {
            EnemyConfig e = waveConfig.EnemyConfigs[j];
            // Counts configs expected in the next subwave (count4Subwave is compared with
            // currentSubwave + 1). This number, not the number spawned now, is what the method
            // returns.
            if (e.count4Subwave == currentSubwave + 1) {
                spawnedCount++;
            }
            if (e.subwave == currentSubwave) {
                GameObject enemy = GameController.Instance.GetEnemyPrefabByName(e.type).Spawn();
                // Starts at the first movement destination, so every config needs at least one.
                enemy.transform.position = new Vector3(e.movementDestinations[0].x, e.movementDestinations[0].y, 0);
                enemy.transform.rotation = Quaternion.Euler(Vector2.zero);
                EnemyController enemyController = enemy.GetComponent<EnemyController>();
                enemy.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Characters";
                enemyController.enemyConfig           = e;

                if (e.shootPattern != null) {
                    BulletSourceScript source = enemy.GetComponent<BulletSourceScript>();
                    source.xmlFile = e.shootPattern;
                    // The new xmlFile must be read before Reset so the source runs the new
                    // pattern.
                    source.ReadConfig();
                    source.Reset();
                }
                bool isBoss = false;
                if (waveConfig.IsBoss && j == 0) {
                    isBoss = true;
                }
                // Only the first config of a boss wave is the boss. At difficulty 3 the boss gains
                // (3 - 1) * 40 = 80 health and every other enemy gains 3 * 2 = 6. Difficulty 1 or
                // lower adds nothing.
                if (waveConfig.IsBoss && difficulty > 1 && j == 0) {
                    e.health = e.health + (difficulty - 1) * 40;
                }
                else if (difficulty > 1) {
                    e.health = e.health + difficulty * 2;
                }
                enemyController.initialize(e.health, e.name, isBoss, false);
                enemyController.Reset(isBoss);
                GameController.Instance.AliveEnemies.Add(enemyController);
            }
        }
        return spawnedCount;
    }
}
