/*
 * Wave container in the level editor. AddEnemy creates an enemy under this wave from the
 * LevelEditor/Enemy prefab, with starting values and one waypoint at the origin showing the
 * enemy's sprite. LevelEditorObject writes index as the wave number on save and matches it in
 * FindWave.
 */
using UnityEngine;

public class WaveEditorObject : MonoBehaviour
{

    /// <summary>
    /// Wave number. 1 is the first wave, which Save writes without a subwave attribute.
    /// </summary>
    public int index;
    public EnemyType Enemy { get; set; }

    

    public void AddEnemy(EnemyType enemyType)
    {

        // Enemy keeps only the most recently added type.
        this.Enemy = enemyType;

        GameObject enemyPrefab = Resources.Load<GameObject>("LevelEditor/Enemy");
        // Renames the loaded prefab itself, so the instance created below carries the enemy type
        // in its name.
        enemyPrefab.name = this.Enemy.ToString();
        GameObject waypoint = Resources.Load<GameObject>("LevelEditor/WayPoint");

        var allMinionPngs = Resources.LoadAll<Sprite>("Minions/characters");
        Sprite sprite = null;
        if (this.Enemy == EnemyType.BigDrone)
        {
            sprite = filter(allMinionPngs, "BigDrone-body");
        }
        else if (this.Enemy == EnemyType.MiniDrone)
        {
            sprite = filter(allMinionPngs, "MiniDrone-MiniDrone_1");
        }
        else if (this.Enemy == EnemyType.RoboCube)
        {
            sprite = filter(allMinionPngs, "RoboCube-robocube_1");
        }
        else
        {
            sprite = filter(allMinionPngs, this.Enemy + "-walk_1");
        }
        Debug.Log("Sprite: " + sprite);

        var thisEnemy = Instantiate(enemyPrefab, new Vector2(0, 0), Quaternion.identity) as GameObject;
        thisEnemy.transform.SetParent(this.transform);

        var enemyData = thisEnemy.GetComponent<EnemyEditorObject>();
        enemyData.Enemy = enemyType;
        enemyData.health = 1f;
        enemyData.repeatTimes = 1;
        enemyData.shootPattern = "a_downSlow";

        // Instantiated at the world origin and kept there when parented, so Save writes this
        // waypoint as a moveTo at 0, 0.
        var thisWayPoint = Instantiate(waypoint, new Vector2(0, 0), Quaternion.identity) as GameObject;
        thisWayPoint.GetComponent<SpriteRenderer>().sprite = sprite;
        thisWayPoint.transform.SetParent(thisEnemy.transform);
    }

    /// <summary>
    /// Same exact-name lookup as in LevelEditorObject. Returns null when nothing matches.
    /// </summary>
    private Sprite filter(Sprite[] allMinionPngs, string filter)
    {
        for (int i = 0; i < allMinionPngs.Length; i++)
        {
            if (allMinionPngs[i].name == filter)
            {
                return allMinionPngs[i];
            }
        }
        return null;
    }
}
