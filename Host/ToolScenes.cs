// The host's scenes of the tools, opened when the host's command line names them, as the editor opens a scene: the
// taunt test scene (scene 2) and the level editor (scene 3).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static readonly Dictionary<string, int> Named = new Dictionary<string, int> { { "TauntSceneTest", 2 }, { "LevelEditor", 3 } };

    // TauntSceneTestController with the taunt screen it instantiates, set to show the Bodyguard's taunt in English.
    static void TauntTest()
    {
        TauntSceneTestController controller = Make("TauntSceneTestController", null, typeof(TauntSceneTestController)).GetComponent<TauntSceneTestController>();
        controller.enemy = "Bodyguard";
        controller.language = "en";
        controller.tauntScenePrefab = Prefab("TauntScene", typeof(TauntSceneTest));
    }

    // LevelEditorObject, set to load the game's first easy room, and the prefabs the editor's objects load.
    static void LevelEditor()
    {
        Make("Level", null, typeof(LevelEditorObject)).GetComponent<LevelEditorObject>().FileToLoad = Resources.Load<TextAsset>("Levels/MinionRooms/easy/level1");
        Driver.Prefabs["LevelEditor/Enemy"] = Prefab("Enemy", typeof(EnemyEditorObject));
        Driver.Prefabs["LevelEditor/WayPoint"] = Prefab("WayPoint", typeof(SpriteRenderer), typeof(RouteEntry));
    }
}
