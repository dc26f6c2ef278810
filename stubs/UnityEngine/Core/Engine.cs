// The stand-in's one public entry for the host and the tests: it steps frames as the Unity player does
// (scene loads, FixedUpdate, Start, Update, coroutines, Invoke, animation, LateUpdate, end of frame, Destroy),
// registers the scenes and Resources assets that the host builds, and resets the engine between tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// Seconds of game time one frame lasts before Time.timeScale.
        public static float FrameTime = 1f / 60f;
        /// Exceptions raised by the game's messages and coroutines, logged and passed over as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static int buildingAssets;
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// Objects made inside this scope are assets (prefabs): in no scene, and they get no messages.
        public static IDisposable BuildingAssets() { buildingAssets++; return new Scope(() => buildingAssets--); }
        /// Builds objects as a scene load does: they wake (Awake, OnEnable) only once all of them exist.
        public static void BuildScene(Action build)
        {
            deferActivation++;
            int first = deferred.Count;
            try { build(); }
            finally { deferActivation--; }
            var made = deferred.Skip(first).ToList();
            deferred.RemoveRange(first, deferred.Count - first);
            foreach (var go in made) if (go && go.transform.parent == null && go.activeInHierarchy) GameObject.Activate(go);
        }
        internal static int deferActivation;
        internal static readonly List<GameObject> deferred = new List<GameObject>();

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        internal static Object LoadResource(string path) => resources.TryGetValue(path, out var o) ? o : null;
        internal static IEnumerable<Object> AllResources() => resources.Values;
        /// Builds a scene's objects when the game loads it; a scene that no one built loads with what DefaultScene makes, or empty.
        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;
        public static Action<string> DefaultScene;
        public static bool QuitRequested => Application.quitRequested;

        /// Loads the player's first scene at once, as the player does before its first frame.
        public static void LoadFirstScene(string name) => SceneManager.LoadNow(name);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
        }

        public static void Reset()
        {
            SceneManager.ResetAll();
            components.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); resources.Clear();
            Exceptions.Clear();
            SceneManager.builders.Clear();
            DefaultScene = null;
            Time.ResetClock();
            Application.quitRequested = false;
            ResetSystems();
        }

        static void Frame()
        {
            Time.BeginFrame(FrameTime);
            SceneManager.ProcessLoads();
            RunStarts();
            if (Time.timeScale > 0)
            {
                Time.fixedAccumulator += Time.deltaTime;
                while (Time.fixedAccumulator >= Time.fixedDeltaTime)
                {
                    Time.fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedTimeStep = true;
                    Time.fixedTime += Time.fixedDeltaTime;
                    Call("FixedUpdate");
                    FixedSystems();
                    Time.inFixedTimeStep = false;
                    ResumeCoroutines(1);
                }
            }
            Time.phaseSeconds = 0.0001f;
            Call("Update");
            RunInvokes();
            ResumeCoroutines(0);
            AnimationSystems();
            Time.phaseSeconds = 0.0002f;
            Call("LateUpdate");
            LateSystems();
            ResumeCoroutines(2);
            RunDestroys();
        }

        static void RunStarts()
        {
            foreach (var mb in Live().ToList())
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Messages.Invoke(mb, "Start"); }
        }

        static IEnumerable<MonoBehaviour> Live() => components.OfType<MonoBehaviour>();

        static void Call(string message)
        {
            foreach (var mb in Live().ToList())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Messages.Invoke(mb, message);
        }

        static void ResumeCoroutines(int phase)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) { coroutines.Remove(co); continue; }
                if (co.Phase == phase && co.Ready()) co.Step();
                if (co.done) coroutines.Remove(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
            => invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + delay, repeat = repeat });

        static void RunInvokes()
        {
            foreach (var e in invokes.ToList())
            {
                if (!invokes.Contains(e) || Time.time < e.at) continue;
                if (e.target == null) { invokes.Remove(e); continue; }
                if (e.repeat > 0) e.at += e.repeat; else invokes.Remove(e);
                if (e.target.gameObject.activeInHierarchy) Messages.Invoke(e.target, e.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => toDestroy.Add((obj, Time.time + delay));

        static void RunDestroys()
        {
            foreach (var d in toDestroy.ToList())
                if (Time.time >= d.at) { toDestroy.Remove(d); if (d.obj) d.obj.DestroyNow(); }
        }

        internal static void Register(Component c) { if (!components.Contains(c)) components.Add(c); }
        internal static void Unregister(Component c) => components.Remove(c);

        internal static IEnumerable<Object> SceneObjects(bool includeInactive)
        {
            foreach (var root in SceneManager.AllRoots().ToList())
                foreach (var go in root.Subtree())
                {
                    if (!includeInactive && !go.activeInHierarchy) continue;
                    yield return go;
                    foreach (var c in go.components) yield return c;
                }
            foreach (var so in ScriptableObject.live) yield return so;
        }

        internal static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        // Other parts of the stand-in (physics, the animator, input, ...) hook in here from a [ModuleInitializer].
        internal static event Action FixedSystems = delegate { };
        internal static event Action AnimationSystems = delegate { };
        internal static event Action LateSystems = delegate { };
        internal static event Action ResetSystems = delegate { };

        internal class InvokeEntry { public MonoBehaviour target; public string method; public float at, repeat; }

        sealed class Scope : IDisposable
        {
            readonly Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() => end();
        }
    }
}
