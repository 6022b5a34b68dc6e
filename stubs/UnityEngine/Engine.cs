// Stand-in for Unity's player loop, with no renderer: StandIn registers scene builders, loads scenes and steps
// frames with a fixed time step, sending the lifecycle messages by reflection. Stand-in only, for the start and
// the tests. Frame order: input, Start, Update, coroutines, OnUpdate, LateUpdate, OnWillRenderObject, end of
// frame (WaitForEndOfFrame, pending Destroy, pending scene load), time advances.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        public static float fixedStep = 1f / 30f;
        public static TextWriter log = Console.Out;
        public static readonly List<string> logLines = new List<string>();
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested;
        public static int vibrations;
        public static string persistentDataPath = Environment.GetEnvironmentVariable("PARKING_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ParkingGameData");
        public static bool building { get; private set; }
        internal static bool inFrame;
        public static event Action OnUpdate;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static List<Component> startQueue = new List<Component>();
        static List<Component> deferred = new List<Component>();
        static readonly HashSet<Component> deferredSet = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), (MethodInfo m, int args)> messages = new Dictionary<(Type, string), (MethodInfo, int)>();
        static string pendingLoad;
        static bool initDone;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Unlike Unity's SceneManager.LoadScene, which completes on a later frame, this loads at
        /// once: old root objects are destroyed and the builder runs before it returns, while
        /// RequestLoad defers the load to the end of the current Step.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { UnknownScene(name); return; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.tr.parentT == null && !g.assetRoot && !g.keepOnLoad) DestroyNow(g);
            SceneManager.active = new Scene(name);
            building = true;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            var list = deferred;
            deferred = new List<Component>();
            deferredSet.Clear();
            foreach (var c in list) Sync(c);
            if (!initDone) { initDone = true; RunInitializeMethods(); }
        }

        internal static void RequestLoad(string name)
        {
            if (scenes.ContainsKey(name)) pendingLoad = name;
            else UnknownScene(name);
        }

        static void UnknownScene(string name) =>
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");

        /// <summary>
        /// This loop never sends FixedUpdate, OnGUI or physics messages, unlike Unity, which runs
        /// FixedUpdate on its own physics time step.
        /// </summary>
        public static void Step()
        {
            inFrame = true;
            Input.BeginFrame();
            Time.BeginFrame();
            RunStarts();
            Pass("Update");
            Coroutine.Step(false);
            if (OnUpdate != null)
                foreach (Action a in OnUpdate.GetInvocationList())
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
            Pass("LateUpdate");
            WillRender();
            Coroutine.Step(true);
            for (var due = Due(); due.Count > 0; due = Due())
                foreach (var p in due) DestroyNow(p.obj);
            if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadScene(n); }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            Time.EndFrame();
            inFrame = false;
        }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static void Wait(float seconds)
        {
            double end = Time.unscaledD + seconds;
            while (Time.unscaledD < end - 1e-6) Step();
        }

        static List<(Object obj, double at)> Due()
        {
            var due = pendingDestroys.FindAll(p => p.at <= Time.timeD + 1e-6);
            pendingDestroys.RemoveAll(p => p.at <= Time.timeD + 1e-6);
            return due;
        }

        static void RunStarts()
        {
            var keep = new List<Component>();
            for (int i = 0; i < startQueue.Count; i++)
            {
                var c = startQueue[i];
                c.queued = false;
                if (c.destroyed || c.started) continue;
                if (!c.on) { c.queued = true; keep.Add(c); continue; }
                c.started = true;
                Send(c, "Start", null, out var result);
                if (result is System.Collections.IEnumerator e && c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy)
                    Coroutine.Run(mb, e);
            }
            startQueue = keep;
        }

        static void Pass(string message)
        {
            int n = components.Count;
            for (int i = 0; i < n; i++)
            {
                var c = components[i];
                if (c.on && c.started && !c.destroyed) Send(c, message, null, out _);
            }
        }

        /// <summary>
        /// OnWillRenderObject goes once per frame to each enabled script whose object has an
        /// enabled Renderer, with Camera.main as current, whereas Unity calls it for each camera
        /// that renders the object and only when the object is visible.
        /// </summary>
        static void WillRender()
        {
            Camera.current = Camera.main;
            int n = components.Count;
            for (int i = 0; i < n; i++)
            {
                var c = components[i];
                if (!c.on || c.destroyed || Find(c.GetType(), "OnWillRenderObject").m == null) continue;
                var r = c.go.GetComponent<Renderer>();
                if (r != null && r.enabled) Send(c, "OnWillRenderObject", null, out _);
            }
            Camera.current = null;
        }

        // Brings a component's messages up to date with its state: Awake the first time its object is active,
        // OnEnable/OnDisable when it turns on or off. While a scene builder runs this waits until it has finished.
        internal static void Sync(Component c)
        {
            if (c.destroyed || c is Transform) return;
            if (building) { if (deferredSet.Add(c)) deferred.Add(c); return; }
            var g = c.go;
            bool active = g.activeInHierarchy && !g.IsAsset;
            if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null, out _);
                if (c.destroyed) return;
            }
            bool on = g.activeInHierarchy && !g.IsAsset && (!(c is Behaviour b) || b.isEnabled);
            if (on == c.on) return;
            c.on = on;
            if (on && !c.started && !c.queued) { c.queued = true; startQueue.Add(c); }
            Send(c, on ? "OnEnable" : "OnDisable", null, out _);
        }

        internal static void SyncTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray()) Sync(c);
            foreach (var child in g.tr.children.ToArray()) SyncTree(child.gameObject);
        }

        /// <summary>
        /// A message is matched by name alone: the first method with that name and at most one
        /// parameter is used, whatever the parameter's type, and a one-parameter Update or Awake
        /// receives null, whereas Unity rejects such signatures.
        /// </summary>
        static (MethodInfo m, int args) Find(Type t, string name)
        {
            if (messages.TryGetValue((t, name), out var found)) return found;
            for (var b = t; b != null && b != typeof(Object) && found.m == null; b = b.BaseType)
                foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = (m, m.GetParameters().Length); break; }
            return messages[(t, name)] = found;
        }

        // Calls the named method (any access level, from the class or a base class) if the target defines it.
        internal static bool Send(Object target, string name, object arg, out object result)
        {
            result = null;
            var (m, args) = Find(target.GetType(), name);
            if (m == null) return false;
            try { result = m.Invoke(target, args == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                var comps = new List<Component>();
                var gos = new List<GameObject>();
                Gather(g, comps, gos);
                foreach (var c in comps)
                    if (c.on) { c.on = false; Send(c, "OnDisable", null, out _); }
                foreach (var c in comps)
                    if (c.awoken && !c.destroyed) Send(c, "OnDestroy", null, out _);
                foreach (var c in comps) c.destroyed = true;
                foreach (var x in gos) x.destroyed = true;
                g.tr.parentT?.children.Remove(g.tr);
                foreach (var co in running) if (co.owner.destroyed) co.done = true;
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.on) { c.on = false; Send(c, "OnDisable", null, out _); }
                if (c.awoken) Send(c, "OnDestroy", null, out _);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Gather(GameObject g, List<Component> comps, List<GameObject> gos)
        {
            gos.Add(g);
            comps.AddRange(g.components);
            foreach (var child in g.tr.children) Gather(child.gameObject, comps, gos);
        }

        static void RunInitializeMethods()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var n = asm.GetName().Name;
                if (n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("xunit")) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null) continue;
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                            try { m.Invoke(null, null); }
                            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
            }
        }

        public static void SetPointer(Vector2 position, bool down) => Input.SetPointer(position, down);
        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void SendApplicationPause(bool paused)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed && c.awoken && c.go.activeInHierarchy && !c.go.IsAsset) Send(c, "OnApplicationPause", paused, out _);
        }

        public static GameObject CreateAsset(string name, params Type[] components)
        {
            var g = new GameObject(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true);
            foreach (var t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) g.AddComponent(t);
            return g;
        }

        public static void Reset()
        {
            foreach (var g in objects) g.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            running.Clear();
            pendingDestroys.Clear();
            startQueue.Clear();
            deferred.Clear();
            deferredSet.Clear();
            pendingLoad = null;
            building = inFrame = false;
            SceneManager.active = default;
            Time.timeScale = 1f;
            Input.Clear();
            quitRequested = false;
            logLines.Clear();
            openedUrls.Clear();
            vibrations = 0;
        }

        public static void Shutdown() => PlayerPrefs.Save();
    }
}
