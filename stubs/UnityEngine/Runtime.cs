// Stands in for the Unity engine: Time, Debug, Application, PlayerPrefs, Resources, Screen, Input and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// This is the same as unscaledTime, so it stays fixed within a frame, unlike Unity, which
        /// reads the real clock on each call.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
        internal static float timeSinceLevelLoadStart;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception)
        {
            Driver.Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { English, German, French, Italian, Spanish, Portuguese, Russian, Unknown }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The platform, the editor flag and the system language are fixed values here, whatever
        /// machine runs the code.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        // A folder on this machine; tests point it elsewhere through PERSISTENT_DATA_PATH.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static AsyncOperation LoadLevelAsync(int index) { return Driver.RequestScene(index); }
        public static void Quit() { Driver.Quit(); }
        /// <summary>
        /// OpenURL and CaptureScreenshot only log their argument; no browser opens and no image
        /// file is written, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }
    }

    // Kept in a file under persistentDataPath, so values last from one run to the next.
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FileName { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (loadedFrom != FileName)
                {
                    loadedFrom = FileName;
                    values = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        /// <summary>
        /// Every set or delete writes the whole file at once, where Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        static bool TryGet(string key, JsonValueKind kind, out JsonElement e)
        {
            return Values.TryGetValue(key, out e) && e.ValueKind == kind;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            int v;
            return TryGet(key, JsonValueKind.Number, out e) && e.TryGetInt32(out v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement e;
            return TryGet(key, JsonValueKind.Number, out e) ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return TryGet(key, JsonValueKind.String, out e) ? e.GetString() : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(Values)); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Reads text assets from Assets/Resources/ beside the build output; art without a file is a blank placeholder.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

        static string FileFor(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
        }

        public static Object Load(string path)
        {
            return FileFor(path) != null && !Driver.Prefabs.ContainsKey(path) ? Load(path, typeof(TextAsset)) : Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (loaded.TryGetValue(key, out o) && o != null) return o;
            // A GameObject path with no registered prefab gives a blank prefab here, not the null
            // Unity gives for a missing resource.
            if (type == typeof(GameObject)) o = Driver.Prefabs.TryGetValue(path, out GameObject prefab) ? prefab : Prefab(path);
            else if (type == typeof(TextAsset))
            {
                string file = FileFor(path);
                if (file == null) return null;
                o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            else o = Driver.Placeholder(type, Path.GetFileName(path));
            return loaded[key] = o;
        }

        // A blank prefab named after its path, carrying the game's script of that name where one exists.
        static GameObject Prefab(string path)
        {
            string name = Path.GetFileName(path);
            Type script = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Object).Assembly)
                .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
            return Driver.Asset(() =>
            {
                GameObject go = new GameObject(name);
                if (script != null) go.AddComponent(script);
                return go;
            });
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.GetRelativePath(Root, Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f))).Replace('\\', '/')))
                .Where(o => o != null).ToArray();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 720 by 1280 here.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public enum KeyCode { None, Escape, Space }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // The player's input, as the Driver sets it.
    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static bool mouseButton, mouseButtonUp;
        internal static Vector3 mouse;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 can report pressed; buttons 1 and 2 always give false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString().ToLowerInvariant()); }
        /// <summary>
        /// Only "Fire1", tied to the left mouse button, can be true; any other name gives false
        /// instead of Unity's error for an undefined button.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && mouseButton; }
    }
}
