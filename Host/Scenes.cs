// The host's scenes: what Unity would load from the project's scene files, built from the game's real scripts.
// Scene 0 is the menu, scene 1 the game. Fields that a blank placeholder cannot fill are handed over here.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        BackendService.useLocalServer = true;
        Driver.Scenes[0] = Menu;
        Driver.Scenes[1] = Game;
    }

    static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        return camera;
    }

    static void Menu()
    {
        MainCamera();
        new GameObject("HttpService").AddComponent<HttpService>();
    }

}
