// Stand-in for UnityEngine.SceneManagement: scenes are named containers of root objects. Loading a scene runs
// the builder that the host or a test registered for its name (or Engine.DefaultScene), at the next frame for
// LoadScene and over frames for LoadSceneAsync, then raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        static int nextHandle = 1;
        internal readonly int handle = nextHandle++;
        internal string name;
        internal int buildIndex = -1;
        internal bool isLoaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        /// <summary>
        /// The path is always built as Assets/Scenes/ plus the name plus .unity, whatever the scene
        /// is; Unity returns the scene asset's real relative path, which can be in any folder.
        /// </summary>
        public string path => data == null ? null : "Assets/Scenes/" + data.name + ".unity";
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.handle ?? 0;
        public int rootCount => data?.roots.Count ?? 0;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() => data?.roots.Where(g => !g.destroyed).ToArray() ?? new GameObject[0];
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(AsyncOperation op, Action run)> pending = new List<(AsyncOperation, Action)>();
        static SceneData active, dontDestroy;
        /// The scenes in the build's order, for build indices; the host may set them.
        public static readonly List<string> buildScenes = new List<string>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (active == null)
                {
                    active = new SceneData { name = "Untitled", isLoaded = true };
                    loaded.Add(active);
                }
                return active;
            }
        }

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => buildScenes.Count;
        public static Scene GetActiveScene() => new Scene(ActiveSceneData);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene();
            active = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name ?? "")));
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == buildIndex));
        public static Scene CreateScene(string sceneName)
        {
            var d = new SceneData { name = sceneName, isLoaded = true };
            loaded.Add(d);
            return new Scene(d);
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            RemoveRoot(go);
            AddRoot(go, scene.data);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        // As Unity does, an empty name logs an error and loads nothing.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (string.IsNullOrEmpty(sceneName)) { Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index -1"); return null; }
            var op = new AsyncOperation();
            pending.Add((op, () => Load(sceneName, mode)));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid()) return null;
            var op = new AsyncOperation();
            pending.Add((op, () => Unload(scene.data)));
            return op;
        }
        /// <summary>
        /// This stub unloads the scene at once and returns true every time, even when no scene has
        /// that name; Unity's obsolete UnloadScene returns whether a scene was actually unloaded.
        /// </summary>
        [Obsolete] public static bool UnloadScene(string sceneName) { Unload(GetSceneByName(sceneName).data); return true; }

        /// <summary>
        /// An index outside buildScenes still gives a name, such as Scene7 for index 7, and that
        /// load goes ahead; Unity logs an error and loads nothing for a build index that is not in
        /// the build settings.
        /// </summary>
        static string NameOf(int index) => index >= 0 && index < buildScenes.Count ? buildScenes[index] : "Scene" + index;

        // Called by the frame loop: a load goes to 90% at once and finishes in a frame where its activation is allowed.
        internal static void ProcessLoads()
        {
            foreach (var p in pending.ToList())
            {
                if (p.op.progress < 0.9f) { p.op.progress = 0.9f; if (!p.op.allowSceneActivation) continue; }
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                p.run();
                p.op.Finish();
            }
        }

        internal static void LoadNow(string name) => Load(name, LoadSceneMode.Single);

        /// <summary>
        /// Any name loads, through its registered builder or Engine.DefaultScene; Unity refuses,
        /// with an error, a scene that is not in the build settings.
        /// </summary>
        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToList()) if (s != dontDestroy) Unload(s);
            var data = new SceneData { name = name, isLoaded = true, buildIndex = buildScenes.IndexOf(name) };
            loaded.Add(data);
            var previous = active;
            active = data;
            Engine.BuildScene(() =>
            {
                if (builders.TryGetValue(name, out var build)) build();
                else Engine.DefaultScene?.Invoke(name);
            });
            Time.levelLoadTime = Time.time;
            if (mode == LoadSceneMode.Additive && previous != null && previous.isLoaded && previous != dontDestroy) active = previous;
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        static void Unload(SceneData s)
        {
            if (s == null || !s.isLoaded) return;
            foreach (var root in s.roots.ToList()) root.DestroyNow();
            s.isLoaded = false;
            loaded.Remove(s);
            if (active == s) active = loaded.FirstOrDefault(x => x != dontDestroy);
            sceneUnloaded?.Invoke(new Scene(s));
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (go.isAsset) return;
            go.sceneData = scene;
            if (scene != null && !scene.roots.Contains(go)) scene.roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go)
        {
            go.sceneData?.roots.Remove(go);
            go.sceneData = null;
        }
        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (dontDestroy == null) { dontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true }; }
            RemoveRoot(go);
            AddRoot(go, dontDestroy);
        }
        internal static IEnumerable<GameObject> AllRoots()
        {
            foreach (var s in loaded.ToList()) foreach (var r in s.roots.ToList()) if (!r.destroyed) yield return r;
            if (dontDestroy != null) foreach (var r in dontDestroy.roots.ToList()) if (!r.destroyed) yield return r;
        }

        internal static void ResetAll()
        {
            foreach (var r in AllRoots().ToList()) r.DestroyNow();
            loaded.Clear(); pending.Clear();
            active = null; dontDestroy = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            buildScenes.Clear();
        }
    }
}
