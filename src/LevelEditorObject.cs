/*
 * Editor tool that keeps a level's minion waves as a hierarchy of scene objects (waves holding
 * enemies holding waypoints) and converts that hierarchy to and from XML. Save walks the
 * WaveEditorObject children and writes one enemy element per EnemyEditorObject, with its settings
 * as attributes and one moveTo element per RouteEntry. The text goes to a file under
 * Assets/Resources/Levels/MinionRooms/easy. Load clears the current waves, parses the FileToLoad
 * asset and rebuilds enemies and waypoints from prefabs, creating waves through FindWave as their
 * numbers appear. A waypoint's stand time is stored as a second moveTo element, which Load folds
 * back into the waypoint before it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

public class LevelEditorObject : MonoBehaviour
{

    /// <summary>
    /// XML asset that Load parses. Save writes to the file named by FileName instead.
    /// </summary>
    public TextAsset FileToLoad;

    /// <summary>
    /// Base name of the file Save writes, without the .xml extension.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Numbers the new wave one past the count of all WaveEditorObjects in the scene, not only
    /// those under this object. With two waves present, the new one gets index 3 and the name
    /// Wave3.
    /// </summary>
    public void AddWave()
    {
        var waveCount = FindObjectsOfType<WaveEditorObject>().Length + 1;
        var gameObjectWave = new GameObject();
        gameObjectWave.transform.SetParent(this.transform);
        var newWave = gameObjectWave.AddComponent<WaveEditorObject>();
        newWave.index = waveCount;

        gameObjectWave.name = "Wave" + (waveCount);
    }

    /// <summary>
    /// Returns the first sprite whose name matches exactly, or null when none does.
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

    public void Save()
    {

        var doc = new XmlDocument();
        var root = doc.AppendChild(doc.CreateElement("enemies"));

        // Waves and enemies are written in hierarchy order. The wave number comes from each wave's
        // index, not from its position in this array.
        WaveEditorObject[] childList = transform.GetComponentsInChildren<WaveEditorObject>();

        for (int i = 0; i < childList.Length; i++)
        {
            EnemyEditorObject[] enemyList = childList[i].GetComponentsInChildren<EnemyEditorObject>();
            for (int j = 0; j < enemyList.Length; j++)
            {
                var enemy = root.AppendChild(doc.CreateElement("enemy"));

                // id is the enemy's position within its own wave, so it restarts at 0 for every
                // wave.
                enemy.Attributes.Append(CreateAttribute(doc, "id", j.ToString()));
                // Load picks the enemy type from this name attribute through GetEnemyType, not
                // from type, so the enum name written here is what comes back.
                enemy.Attributes.Append(CreateAttribute(doc, "name", enemyList[j].Enemy.ToString()));

                // Wave 1 omits subwave, and Load treats a missing subwave as 1.
                if (childList[i].index > 1)
                {
                    enemy.Attributes.Append(CreateAttribute(doc, "subwave", childList[i].index.ToString()));
                }
                // Written as one more than the wave index, e.g. 3 for wave 2. Load does not read
                // it.
                enemy.Attributes.Append(CreateAttribute(doc, "count4Subwave", (childList[i].index + 1).ToString()));

                // Drones and the cube keep their own type name. Every other enemy type is written
                // as MinionBase.
                string type;
                if (enemyList[j].Enemy == EnemyType.BigDrone)
                {
                    type = "BigDrone";
                }
                else if (enemyList[j].Enemy == EnemyType.MiniDrone)
                {
                    type = "MiniDrone";
                }
                else if (enemyList[j].Enemy == EnemyType.RoboCube)
                {
                    type = "RoboCube";
                }
                else
                {
                    type = "MinionBase";
                }
                enemy.Attributes.Append(CreateAttribute(doc, "type", type));

                // Floats use the invariant culture so the decimal separator is a point on any
                // locale, matching the invariant parsing in Load. Booleans are written as True or
                // False, which Convert.ToBoolean reads back.
                enemy.Attributes.Append(CreateAttribute(doc, "health", enemyList[j].health.ToString(CultureInfo.InvariantCulture)));
                enemy.Attributes.Append(CreateAttribute(doc, "repeatTimes", enemyList[j].repeatTimes.ToString()));
                enemy.Attributes.Append(CreateAttribute(doc, "shootsAtPosition", enemyList[j].shootsAtPosition.ToString()));
                enemy.Attributes.Append(CreateAttribute(doc, "respawnatstart", enemyList[j].respawnAtStart.ToString()));




                // Optional values are written only when positive. When the attribute is absent,
                // Load leaves the prefab's value in place.
                if (enemyList[j].yModifier > 0f)
                {
                    enemy.Attributes.Append(CreateAttribute(doc, "yModifier", enemyList[j].yModifier.ToString(CultureInfo.InvariantCulture)));
                }

                // The three missile attributes go together. Load requires missileHealth whenever
                // missileEverySeconds is present.
                if (enemyList[j].missileEverySeconds > 0f)
                {
                    enemy.Attributes.Append(CreateAttribute(doc, "missileEverySeconds", enemyList[j].missileEverySeconds.ToString(CultureInfo.InvariantCulture)));
                    enemy.Attributes.Append(CreateAttribute(doc, "missileHealth", enemyList[j].missileHealth.ToString(CultureInfo.InvariantCulture)));
                    enemy.Attributes.Append(CreateAttribute(doc, "missileColour", enemyList[j].missileColor));
                }
                enemy.Attributes.Append(CreateAttribute(doc, "delayStart", enemyList[j].delayStart.ToString(CultureInfo.InvariantCulture)));
                enemy.Attributes.Append(CreateAttribute(doc, "shootDelay", enemyList[j].delayShoot.ToString(CultureInfo.InvariantCulture)));
                
                enemy.Attributes.Append(CreateAttribute(doc, "shootPattern", enemyList[j].shootPattern));
                // Load reads useColour for every BigDrone without a null check, so it has to be
                // written for them.
                if (enemyList[j].Enemy == EnemyType.BigDrone)
                {
                    enemy.Attributes.Append(CreateAttribute(doc, "useColour", enemyList[j].color.ToString()));
                }
                if (enemyList[j].Enemy == EnemyType.BigDrone || enemyList[j].Enemy == EnemyType.MiniDrone)
                {
                    enemy.Attributes.Append(CreateAttribute(doc, "flyInCurves", enemyList[j].flyInCurves.ToString()));
                }



                // Each RouteEntry under the enemy, in hierarchy order, becomes one moveTo at its
                // world x and y.
                RouteEntry[] routesList = enemyList[j].GetComponentsInChildren<RouteEntry>();
                for (int k = 0; k < routesList.Length; k++)
                {
                    var moveto = enemy.AppendChild(doc.CreateElement("moveTo"));
                    moveto.Attributes.Append(CreateAttribute(doc, "x", routesList[k].transform.position.x.ToString(CultureInfo.InvariantCulture)));
                    moveto.Attributes.Append(CreateAttribute(doc, "y", routesList[k].transform.position.y.ToString(CultureInfo.InvariantCulture)));
                    moveto.Attributes.Append(CreateAttribute(doc, "shoot", routesList[k].shoot.ToString()));

                    // seconds is left out when the walk duration is zero or less.
                    if (routesList[k].walkDuration > 0)
                    {
                        moveto.Attributes.Append(CreateAttribute(doc, "seconds", routesList[k].walkDuration.ToString(CultureInfo.InvariantCulture)));
                    }

                    // A stand time becomes an extra coordinate-less moveTo placed right after its
                    // waypoint. For example, a waypoint at 1.5, 2 standing for 3 seconds gives a
                    // moveTo with x 1.5 and y 2, followed by a moveTo holding only standTime 3.
                    if (routesList[k].standTime > 0)
                    {
                        XmlNode standMoveTo = enemy.AppendChild(doc.CreateElement("moveTo"));
                        standMoveTo.Attributes.Append(CreateAttribute(doc, "standTime", routesList[k].standTime.ToString(CultureInfo.InvariantCulture)));
                    
                    
                        // Laser targets are saved only together with a positive stand time.
                        if (routesList[k].lazer)
                        {
                            standMoveTo.Attributes.Append(CreateAttribute(doc, "lazerToX", routesList[k].lazerTo.x.ToString(CultureInfo.InvariantCulture)));
                            standMoveTo.Attributes.Append(CreateAttribute(doc, "lazerToY", routesList[k].lazerTo.y.ToString(CultureInfo.InvariantCulture)));
                        }
                        
                    }
                }
            }
        }




        // The path is relative to the working directory, which in the editor is the project
        // folder. An existing file with this name is overwritten.
        File.WriteAllText("Assets/Resources/Levels/MinionRooms/easy/" + FileName + ".xml", root.OuterXml);


    }

    /// <summary>
    /// Rebuilds the hierarchy from FileToLoad. Every child node of an enemy element is treated as a
    /// route step.
    /// </summary>
    public void Load()
    {
        //Remove existing waves
        WaveEditorObject[] childList = transform.GetComponentsInChildren<WaveEditorObject>();
        for (int i = 0; i < childList.Length; i++)
        {
            // Unity's bool check is false for objects already destroyed, for example a wave nested
            // under one removed earlier in this loop.
            if (childList[i])
            {
                DestroyImmediate(childList[i].gameObject);
            }
        }


        var allMinionPngs = Resources.LoadAll<Sprite>("Minions/characters");
        var doc = new XmlDocument();
        doc.LoadXml(FileToLoad.text);

        GameObject enemyPrefab = Resources.Load<GameObject>("LevelEditor/Enemy");
        GameObject waypoint = Resources.Load<GameObject>("LevelEditor/WayPoint");

        // GetElementsByTagName returns enemy elements at any depth, in document order.
        XmlNodeList enemies = doc.GetElementsByTagName("enemy");
        for (int i = 0; i < enemies.Count; i++)
        {
            XmlNode thisenemy = enemies[i];
            XmlAttributeCollection attributes = thisenemy.Attributes;

            GameObject enemy = GameObject.Instantiate(enemyPrefab);

            int wave = 1;
            if (attributes.GetNamedItem("subwave") != null)
            {
                wave = Convert.ToInt32(attributes.GetNamedItem("subwave").Value);
            }
            // FindWave reuses the wave with this index or creates it, so waves appear in the order
            // their numbers first occur in the file.
            enemy.transform.SetParent(FindWave(wave).transform);

            var enemyData = enemy.GetComponent<EnemyEditorObject>();
            // Setting name on the component renames the new enemy GameObject.
            enemyData.name = attributes.GetNamedItem("name").Value;
            enemyData.Enemy = GetEnemyType(attributes.GetNamedItem("name").Value);
            // name and health are read without null checks, so every enemy element needs both.
            enemyData.health = Convert.ToSingle(attributes.GetNamedItem("health").Value, CultureInfo.InvariantCulture);
            // A missing repeatTimes defaults to 1. Other missing optional attributes leave the
            // prefab's values.
            if (attributes.GetNamedItem("repeatTimes") != null)
            {
                enemyData.repeatTimes = Convert.ToInt32(attributes.GetNamedItem("repeatTimes").Value);
            }
            else
            {
                enemyData.repeatTimes = 1;
            }
            if (attributes.GetNamedItem("shootsAtPosition") != null)
            {
                enemyData.shootsAtPosition = Convert.ToBoolean(attributes.GetNamedItem("shootsAtPosition").Value);
            }
            if (attributes.GetNamedItem("respawnatstart") != null)
            {
                enemyData.respawnAtStart = Convert.ToBoolean(attributes.GetNamedItem("respawnatstart").Value);
            }

            if (attributes.GetNamedItem("yModifier") != null)
            {
                enemyData.yModifier = Convert.ToSingle(attributes.GetNamedItem("yModifier").Value, CultureInfo.InvariantCulture);
            }

            

            if (attributes.GetNamedItem("missileEverySeconds") != null)
            {
                enemyData.missileEverySeconds = Convert.ToSingle(attributes.GetNamedItem("missileEverySeconds").Value, CultureInfo.InvariantCulture);
                enemyData.missileHealth = Convert.ToSingle(attributes.GetNamedItem("missileHealth").Value, CultureInfo.InvariantCulture);
                if (attributes.GetNamedItem("missileColour") != null)
                {
                    enemyData.missileColor = attributes.GetNamedItem("missileColour").Value;
                }
            }
            if (attributes.GetNamedItem("delayStart") != null)
            {
                enemyData.delayStart = Convert.ToSingle(attributes.GetNamedItem("delayStart").Value, CultureInfo.InvariantCulture);
            }
            if (attributes.GetNamedItem("shootDelay") != null)
            {
                enemyData.delayShoot = Convert.ToSingle(attributes.GetNamedItem("shootDelay").Value, CultureInfo.InvariantCulture);
            }
            if (attributes.GetNamedItem("shootPattern") != null)
            {
                enemyData.shootPattern = attributes.GetNamedItem("shootPattern").Value;
            }

            // useColour is read unguarded for BigDrones. GetEnemyColor maps anything other than
            // red or blue to red.
            if (enemyData.Enemy == EnemyType.BigDrone)
            {
                enemyData.color = GetEnemyColor(attributes.GetNamedItem("useColour").Value);
            }
            if (enemyData.Enemy == EnemyType.BigDrone || enemyData.Enemy == EnemyType.MiniDrone)
            {
                if (attributes.GetNamedItem("flyInCurves") != null)
                {
                    Debug.Log("FlyInCurves: " + attributes.GetNamedItem("flyInCurves").Value);
                    enemyData.flyInCurves= Convert.ToBoolean(attributes.GetNamedItem("flyInCurves").Value);
                }
            }

            // A waypoint object is made for each child node, except a stand-time node folded into
            // the waypoint before it.
            XmlNodeList routes = thisenemy.ChildNodes;
            for (int j = 0; j < routes.Count; j++)
            {
                XmlNode route = routes[j];

                XmlAttributeCollection routeattributes = route.Attributes;

                GameObject routeobject = GameObject.Instantiate(waypoint);
                routeobject.transform.SetParent(enemy.transform);

                Sprite sprite;

                // The waypoint shows the enemy's sprite. The drones and the cube use fixed names,
                // and other types use the type name plus -walk_1, e.g. Biker-walk_1. filter gives
                // null when nothing matches.
                if (enemyData.Enemy == EnemyType.BigDrone)
                {
                    sprite = filter(allMinionPngs, "BigDrone-body");
                }
                else if(enemyData.Enemy == EnemyType.MiniDrone)
                {
                    sprite = filter(allMinionPngs, "MiniDrone-MiniDrone_1");
                }
                else if (enemyData.Enemy == EnemyType.RoboCube)
                {
                    sprite = filter(allMinionPngs, "RoboCube-robocube_1");
                }
                else
                {
                    sprite = filter(allMinionPngs, enemyData.Enemy + "-walk_1");
                }

                routeobject.GetComponent<SpriteRenderer>().sprite = sprite;

                var routeData = routeobject.GetComponent<RouteEntry>();

                if (routeattributes.GetNamedItem("shoot") != null)
                {
                    routeData.shoot = Convert.ToBoolean(routeattributes.GetNamedItem("shoot").Value);
                }

                if (routeattributes.GetNamedItem("seconds") != null)
                {
                    routeData.walkDuration = Convert.ToSingle(routeattributes.GetNamedItem("seconds").Value, CultureInfo.InvariantCulture);
                }

                

                // x and y are required on every waypoint node. The Vector2 places the waypoint at
                // z 0.
                routeobject.transform.position = new Vector2(Convert.ToSingle(routeattributes.GetNamedItem("x").Value, CultureInfo.InvariantCulture), Convert.ToSingle(routeattributes.GetNamedItem("y").Value, CultureInfo.InvariantCulture));

                // Looks one node ahead. A following node with standTime carries this waypoint's
                // stand time and optional laser target. The j increment then skips that node, so
                // it is not read as a waypoint without coordinates.
                if (j + 1 < routes.Count)
                {
                    XmlNode nextRoute = routes[j + 1];
                    XmlAttributeCollection nextRouteAttributes = nextRoute.Attributes;
                    if (nextRouteAttributes.GetNamedItem("standTime") != null)
                    {
                        routeData.standTime = Convert.ToSingle(nextRouteAttributes.GetNamedItem("standTime").Value, CultureInfo.InvariantCulture);
                        if (nextRouteAttributes.GetNamedItem("lazerToX") != null)
                        {
                            routeData.lazer = true;
                            // lazerToY is required once lazerToX is present.
                            routeData.lazerTo = new Vector2(Convert.ToSingle(nextRouteAttributes.GetNamedItem("lazerToX").Value, CultureInfo.InvariantCulture), Convert.ToSingle(nextRouteAttributes.GetNamedItem("lazerToY").Value, CultureInfo.InvariantCulture));
                        }
                        j = (j + 1);
                    }
                    
                }
            }

        }
    }
    /// <summary>
    /// Searches all WaveEditorObjects in the scene and returns the first with this index. Otherwise
    /// it creates a child wave named Wave plus the index, e.g. Wave2.
    /// </summary>
    public GameObject FindWave(int index)
    {
        WaveEditorObject[] childList = GameObject.FindObjectsOfType<WaveEditorObject>();
        for (int i = 0; i < childList.Length; i++)
        {
            if (childList[i].index == index)
            {
                return childList[i].gameObject;
            }
        }

        var gameObjectWave = new GameObject();
        gameObjectWave.transform.SetParent(this.transform);
        var newWave = gameObjectWave.AddComponent<WaveEditorObject>();
        newWave.index = index;

        gameObjectWave.name = "Wave" + (index);
        return gameObjectWave;
    }

    /// <summary>
    /// Exact, case-sensitive match on red or blue. Any other value gives red.
    /// </summary>
    public EnemyColor GetEnemyColor(string value)
    {
        switch(value)
        {
            case "red":
                return EnemyColor.red;
            case "blue":
                return EnemyColor.blue;
        }
        return EnemyColor.red;
    }

    /// <summary>
    /// Maps the ten known enemy names. Any other string falls back to Biker.
    /// </summary>
    public EnemyType GetEnemyType(string value)
    {
        switch(value)
        {
            case "BigDrone":
                return EnemyType.BigDrone;
            case "MiniDrone":
                return EnemyType.MiniDrone;
            case "RoboCube":
                return EnemyType.RoboCube;
            case "Biker":
                return EnemyType.Biker;
            case "Popgirl":
                return EnemyType.Popgirl;
            case "Redneck":
                return EnemyType.Redneck;
            case "Girl":
                return EnemyType.Girl;
            case "Hipster":
                return EnemyType.Hipster;
            case "Bodyguard":
                return EnemyType.Bodyguard;
            case "Horsehead":
                return EnemyType.Horsehead;
        }
        return EnemyType.Biker;
    }

    /// <summary>
    /// Creates an attribute with its value set. The caller still has to append it to an element.
    /// </summary>
    private XmlAttribute CreateAttribute(XmlDocument doc, string key, string value)
    {
        var att = doc.CreateAttribute(key);
        att.Value = value;
        return att;
    }
}
