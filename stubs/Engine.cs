// Stand-in for the Unity engine (UnityEngine): the host-facing engine loop — frames, scenes, prefabs, reset, input feeding, logging. Not part of Unity's API; only the host and tests call it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static Action<string> Log = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Component> pendingWake = new List<Component>();
        static readonly List<(Object obj, double time)> pendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static string pendingScene;
        internal static int deferDepth;
        internal static double time, realtime;

        /// Every live scene object, active or not (not prefabs), in creation order.
        public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed && !o.isPrefab).ToArray();

        /// Destroys everything (no callbacks), forgets scenes and prefabs, restarts time, sets the persistent data folder and reloads PlayerPrefs from it.
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); pendingWake.Clear(); pendingDestroy.Clear();
            scenes.Clear(); prefabs.Clear();
            pendingScene = null; deferDepth = 0;
            time = realtime = 0; Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = 1f / 60f;
            Input.Clear();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// Loads now: destroys every object not kept by DontDestroyOnLoad, then runs the builder; Awake/OnEnable of the new objects run after the builder returns.
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Log($"no scene called {name}");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isPrefab && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            Deferred(build);
            Log($"[scene] {name} loaded");
        }

        /// Makes the object tree a prefab template: never active, hidden from lookups, kept over scene loads. Resources.Load(path) returns it (path may be null).
        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            MarkPrefab(prefab.transform);
            if (resourcesPath != null) prefabs[resourcesPath] = prefab;
            Refresh(prefab);
        }
        static void MarkPrefab(Transform t) { t.gameObject.isPrefab = true; foreach (Transform c in t.children) MarkPrefab(c); }

        public static void KeyUp(KeyCode k) => Input.Frame(0).keysUp.Add(k);
        /// A touch that begins at the screen centre next frame and moves (dx, dy) the frame after (mirrored on mouse button 0); a scroll given is dragged by it.
        public static void Touch(float dx, float dy, UI.ScrollRect scroll = null)
        {
            var c = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Input.Frame(0).touches.Add(new Touch { position = c, phase = TouchPhase.Began });
            Input.Frame(0).mouseDown.Add(0);
            var d = new Vector2(dx, dy);
            Input.Frame(1).touches.Add(new Touch { position = c + d, phase = TouchPhase.Moved });
            Input.Frame(1).mouseUp.Add(0);
            if (scroll != null) { scroll.drag = d; scroll.dragFrame = Time.frameCount + 2; }
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }

        static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = 1f / 60f * Time.timeScale;
            time += Time.deltaTime; realtime += 1.0 / 60;
            Input.BeginFrame();
            MonoBehaviour[] mbs = components.OfType<MonoBehaviour>().ToArray();
            RunStarts();
            foreach (var mb in mbs) if (mb.live && mb.started) CallLifecycle(mb, "Update");
            foreach (var mb in mbs)
            {
                if (mb.destroyed) continue;
                mb.RunInvokes();
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) mb.RunCoroutines();
            }
            foreach (var mb in mbs) if (mb.live && mb.started) CallLifecycle(mb, "LateUpdate");
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.awoken && c.gameObject.activeInHierarchy && (c.live || !(c is Behaviour))) Guard(c.EngineFrame);
            Input.EndFrame();
            foreach (var d in pendingDestroy.ToArray())
                if (time + 1e-6 >= d.time) { pendingDestroy.Remove(d); DestroyNow(d.obj); }
            components.RemoveAll(c => c.destroyed);
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        // Start of every live behaviour that has not had it yet (before its first Update or contact).
        internal static void RunStarts()
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) if (mb.live && !mb.started) { mb.started = true; CallLifecycle(mb, "Start"); }
        }

        internal static void QueueDestroy(Object obj, float t) => pendingDestroy.Add((obj, time + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                foreach (GameObject g in tree) Disable(g);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.Sleep();
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(o is Component)) o.destroyed = true;
        }

        static void Disable(GameObject g)
        {
            g.live = false;
            foreach (Component c in g.components.ToArray())
            {
                c.Sleep();
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }

        // Runs code with Awake/OnEnable held back until it returns (as a scene or an Instantiate finishes loading first).
        internal static void Deferred(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            while (pendingWake.Count > 0)
            {
                Component[] list = pendingWake.ToArray();
                pendingWake.Clear();
                foreach (Component c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) c.Wake();
            }
        }

        // Brings lifecycle in line with activeInHierarchy for the object and its children.
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now && !go.live)
            {
                go.live = true;
                foreach (Component c in go.components.ToArray()) { if (!go.activeInHierarchy) break; c.Wake(); }
            }
            else if (!now && go.live) Disable(go);
            foreach (Transform ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void CallLifecycle(Component c, string method)
        {
            if (!(c is MonoBehaviour mb)) return;
            MethodInfo m = FindMethod(c.GetType(), method, 0);
            if (m == null) return;
            object r = null;
            Guard(() => r = m.Invoke(c, null));
            if (r is System.Collections.IEnumerator e && !c.destroyed) mb.StartCoroutine(e);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methodCache.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == parameters);
                if (found != null) break;
            }
            return methodCache[(type, name, parameters)] = found;
        }

        /// What the last method reached by SendMessage returned (null when it returns nothing); the host prints it.
        public static object Returned;

        // SendMessage: the method with the argument when it takes one, else without.
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m1 = value == null ? null : FindMethod(mb.GetType(), name, 1);
            if (m1 != null)
            {
                Type p = m1.GetParameters()[0].ParameterType;
                object arg = value;
                if (!p.IsInstanceOfType(value))
                {
                    try { arg = Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture); }
                    catch (Exception) { arg = null; }
                }
                if (arg != null) { Guard(() => Returned = m1.Invoke(mb, new[] { arg })); return true; }
            }
            MethodInfo m0 = FindMethod(mb.GetType(), name, 0);
            if (m0 == null) return false;
            Guard(() => Returned = m0.Invoke(mb, null));
            return true;
        }

        // Unity logs an exception from a script and goes on with the frame.
        internal static bool Guard(Action a)
        {
            try { a(); return true; }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string trace = string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4));
                Log($"[{Time.time:0.00}] {e.GetType().Name}: {e.Message}\n{trace}");
                return false;
            }
        }
    }
}
