// Stands in for the Unity engine's host loop: the part of Unity that loads a scene's objects and runs frames.
// The start (Host/) and the tests call it; nothing in the game's scripts does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Driver
    {
        // Scene builders by build index: each creates the scene's root objects with the game's scripts.
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        // Prefabs the scenes ship under Resources/, by path.
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        // Every exception the game's code threw into a message, coroutine or invoke (Unity logs them and goes on).
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static float FrameSeconds = 1f / 60f;
        public static int LoadedScene { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }

        internal static bool BuildingAsset;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<float, Object>> toDestroy = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Assembly engine = typeof(Object).Assembly;
        static int loading, pendingScene = -1;
        static AsyncOperation pendingLoad;
        static float fixedTime;

        class Invocation { public MonoBehaviour target; public string method; public float at; }

        // ---- scenes and frames -------------------------------------------------------------------------------

        // The host's start of a scene, as a new start of the application.
        public static void LoadScene(int index)
        {
            QuitRequested = false;
            pendingScene = index;
            LoadPendingScene();
        }

        internal static AsyncOperation RequestScene(int index)
        {
            pendingScene = index;
            return pendingLoad = new AsyncOperation();
        }

        // Builds an object that is not in the scene (a prefab): no messages reach it until it is instantiated.
        public static GameObject Asset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                GameObject go = build();
                foreach (Transform t in go.transform.Walk()) { t.gameObject.isAsset = true; objects.Remove(t.gameObject); }
                foreach (Transform t in go.transform.Walk()) foreach (Component c in t.gameObject.components) FillPlaceholders(c);
                return go;
            }
            finally { BuildingAsset = was; }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        static void Frame()
        {
            if (pendingScene >= 0) LoadPendingScene();
            float dt = FrameSeconds;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            fixedTime += Time.deltaTime;
            // Fixed steps are not capped per frame here, while Unity limits the catch-up through
            // Time.maximumDeltaTime, so a long FrameSeconds can run more FixedUpdate calls in one
            // frame of this stub than Unity would.
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                float d = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Time.deltaTime = d;
            }
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            InputFrameDone();
            foreach (KeyValuePair<float, Object> d in toDestroy.ToList())
                if (d.Key <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Value); }
        }

        static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && !go.transform.root.gameObject.dontDestroy && (go.transform.parent == null || go.transform.parent.gameObject.isAsset))
                    DestroyNow(go);
            Action build;
            if (!Scenes.TryGetValue(index, out build)) throw new ArgumentException("No scene with build index " + index);
            int first = objects.Count;
            loading++;
            try { build(); }
            finally { loading--; }
            List<GameObject> loaded = objects.Skip(first).ToList();
            foreach (GameObject go in loaded) foreach (Component c in go.components.ToList()) FillPlaceholders(c);
            LoadedScene = index;
            Time.timeSinceLevelLoadStart = Time.time;
            foreach (GameObject go in loaded) if (go.transform.parent == null) ActiveChanged(go, false);
            if (pendingLoad != null) { pendingLoad.done = true; pendingLoad = null; }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void Created(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent here and the objects stay alive, while Unity, on
            // quitting, also sends OnDisable and OnDestroy to the scene's objects.
            foreach (GameObject go in SceneObjects()) foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, "OnApplicationQuit", new object[0], false);
            QuitRequested = true;
        }

        // ---- the player's input ------------------------------------------------------------------------------

        // A finger down at a screen position: Began, then Moved or Stationary; the mouse follows it.
        public static void Touch(Vector2 screenPosition)
        {
            TouchPhase phase = Input.touches.Count == 0 ? TouchPhase.Began : Input.touches[0].position == screenPosition ? TouchPhase.Stationary : TouchPhase.Moved;
            Input.touches.Clear();
            Input.touches.Add(new Touch { phase = phase, position = screenPosition });
            Input.mouse = screenPosition;
            Input.mouseButton = true;
        }

        // The finger lifted: Ended for the next frame.
        public static void Release()
        {
            if (Input.touches.Count > 0) Input.touches[0] = new Touch { phase = TouchPhase.Ended, position = Input.touches[0].position };
            Input.mouseButton = false;
            Input.mouseButtonUp = true;
        }

        // A key pressed down for the next frame, by its name ("space", "escape").
        public static void PressKey(string name) { Input.keysDown.Add(name); }

        static void InputFrameDone()
        {
            if (Input.touches.Count > 0 && Input.touches[0].phase == TouchPhase.Ended) Input.touches.Clear();
            else if (Input.touches.Count > 0) Input.touches[0] = new Touch { phase = TouchPhase.Stationary, position = Input.touches[0].position };
            Input.mouseButtonUp = false;
            Input.keysDown.Clear();
        }

        // ---- messages -----------------------------------------------------------------------------------------

        // Calls a message by name on the most derived type that declares it, non-public included, as Unity does.
        internal static object Send(Component target, string name, object[] args, bool passValue)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= argCount).OrderBy(x => x.GetParameters().Length).ToArray();
                if (ms.Length > 0) found = ms.FirstOrDefault(x => x.GetParameters().Length == argCount) ?? ms[0];
            }
            methods[key] = found;
            return found;
        }

        static void CallAll(string name)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, name, new object[0], false);
            }
        }

        static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                List<Behaviour> batch = toStart.ToList();
                toStart.Clear();
                foreach (Behaviour b in batch)
                {
                    if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    object r = Send(b, "Start", new object[0], false);
                    if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, "Start");
                }
            }
        }

        // ---- components and activation --------------------------------------------------------------------------

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c;
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform))
            {
                Transform old = go.transform;
                RectTransform rt = new RectTransform { owner = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
                go.components[0] = c = rt;
                rt.parentValue = old.parentValue;
                rt.children = old.children;
                if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
                foreach (Transform child in rt.children) child.parentValue = rt;
                return rt;
            }
            c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (!go.isAsset && loading == 0 && go.activeInHierarchy) Activate(c);
            return c;
        }

        static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", new object[0], false);
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled)
            {
                Send(b, "OnEnable", new object[0], false);
                if (!b.started) toStart.Add(b);
            }
        }

        static void Deactivate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !b.awoken) return;
            if (b.enabled) Send(b, "OnDisable", new object[0], false);
            MonoBehaviour m = b as MonoBehaviour;
            if (m != null) foreach (Coroutine co in m.coroutines.ToList()) co.Stop();
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfValue = value;
            ActiveChanged(go, was);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (go.isAsset || loading > 0 || was == now) return;
            Walk(go, now);
        }

        static void Walk(GameObject go, bool now)
        {
            foreach (Component c in go.components.ToList())
            {
                if (now) Activate(c); else Deactivate(c);
                if (go.destroyed || go.activeInHierarchy != now) return;
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelfValue) Walk(child.gameObject, now);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.owner == null || b.owner.isAsset || !b.owner.activeInHierarchy) return;
            if (b.enabled) { Send(b, "OnEnable", new object[0], false); if (!b.started) toStart.Add(b); }
            else Send(b, "OnDisable", new object[0], false);
        }

        // ---- destruction ----------------------------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null) toDestroy.Add(new KeyValuePair<float, Object>(delay <= 0 ? float.MinValue : Time.time + delay, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            // Destroying a Transform is ignored without a word here, while Unity refuses it with a
            // logged error.
            if (comp is Transform) return;
            if (comp != null) { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject.components.Remove(comp); }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken)
            {
                if (active) Deactivate(b);
                Send(b, "OnDestroy", new object[0], false);
            }
            invokes.RemoveAll(i => i.target == c);
            c.destroyed = true;
        }

        // ---- coroutines and invokes -----------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                // The stub logs this as a plain message, while Unity reports it as an error.
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.Stop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waitingFor;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.resumeAt;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is WWW) return ((WWW)y).isDone;
            return Time.frameCount > co.yieldFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (GameObject go in SceneObjects())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    foreach (Coroutine co in b.coroutines.ToList())
                        if (!co.done && go.activeInHierarchy && Ready(co, endOfFrame)) Advance(co);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (!i.target.destroyed) Send(i.target, i.method, new object[0], false);
            }
        }

        // ---- instantiation --------------------------------------------------------------------------------------

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Component comp = original as Component;
            GameObject source = original as GameObject ?? (comp != null ? comp.gameObject : null);
            if (source == null)
            {
                // An object outside the scene is copied shallowly here, so its lists and nested
                // objects stay shared with the original, while Unity's Instantiate copies its
                // serialized data into the new object.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool was = BuildingAsset;
            BuildingAsset = false;
            GameObject root;
            try { root = CopyObject(source, null, map); }
            finally { BuildingAsset = was; }
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (loading == 0) ActiveChanged(root, false);
            return comp != null ? map[comp] : root;
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            if (src.transform is RectTransform) AddComponent(dst, typeof(RectTransform));
            map[src.transform] = dst.transform;
            dst.transform.parentValue = parent;
            if (parent != null) parent.children.Add(dst.transform);
            foreach (Component c in src.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = dst;
                dst.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour) ((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
            }
            foreach (Transform child in src.transform.children) CopyObject(child.gameObject, dst.transform, map);
            return dst;
        }

        // Copies what Unity serializes: public fields of the game's types, every field of the engine's own.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool ours = t.Assembly == engine;
                    // Private fields marked [SerializeField] are skipped here, while Unity
                    // serializes them and so copies them into the clone. In this stub such a field
                    // keeps whatever its initializer gave the freshly created copy.
                    if (!ours && (!f.IsPublic || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v == null || v is string || v.GetType().IsValueType || depth > 7) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return v;
            object clone = Activator.CreateInstance(type, true);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        // ---- scene data that is not written ----------------------------------------------------------------------

        // Gives each null public field of an engine object type a blank placeholder, and empty arrays and lists.
        internal static void FillPlaceholders(Component c)
        {
            if (!(c is MonoBehaviour) || c.GetType().Assembly == engine) return;
            // Only public fields are filled here, while Unity also gives [SerializeField] private
            // fields their empty arrays, lists and strings and their new instances.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsNotSerialized || f.IsInitOnly || f.DeclaringType.Assembly == engine || !Serializable(f.FieldType)) continue;
                object v = f.GetValue(c);
                Type t = f.FieldType;
                if (v != null && !(v is Object && (Object)v == null)) continue;
                // A reference to an engine object that was never assigned gets a blank object
                // here, while in Unity it stays null. Code that would throw on that null in Unity
                // runs on in this stub.
                if (typeof(Object).IsAssignableFrom(t)) { if (t.Assembly == engine) f.SetValue(c, Placeholder(t, f.Name)); }
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(string)) f.SetValue(c, "");
                else if (!t.IsValueType && !t.IsAbstract) f.SetValue(c, Activator.CreateInstance(t, true));
            }
        }

        internal static Object Placeholder(Type t, string name)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
            {
                Object o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                GameObject go = new GameObject(name);
                go.AddComponent<RectTransform>();
                if (t == typeof(GameObject)) return go;
                return go.GetComponent(t) ?? go.AddComponent(t);
            }
            finally { BuildingAsset = was; }
        }
    }
}
