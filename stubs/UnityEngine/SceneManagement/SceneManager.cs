// Stand-in for UnityEngine.SceneManagement: scenes by name (none are written; Player.SceneSetup fills a loaded scene),
// LoadScene/LoadSceneAsync replacing every root object not kept by DontDestroyOnLoad, scene events.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }
    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode { get; set; }
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; }
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle => m_Handle;
        SceneManager.Info I => SceneManager.Get(m_Handle);
        public string name => I?.name;
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, unlike Unity, which gives
        /// the scene's real asset path.
        /// </summary>
        public string path => I == null ? "" : "Assets/Scenes/" + I.name + ".unity";
        public int buildIndex => I == null ? -1 : Player.BuildScenes.IndexOf(I.name);
        public bool isLoaded => I != null && I.loaded;
        /// <summary>
        /// This is always false here, unlike Unity, which reports unsaved changes.
        /// </summary>
        public bool isDirty => false;
        public bool IsValid() => I != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            GetRootGameObjects(l);
            return l.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (var r in Engine.Roots) if (r.m_GO.m_Scene == m_Handle && !r.m_GO.m_Destroyed) rootGameObjects.Add(r.m_GO);
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal class Info { public string name; public bool loaded; }
        class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }

        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<int, Info> s_Scenes = new Dictionary<int, Info>();
        static readonly List<int> s_Order = new List<int>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_Next, s_Active;
        internal static float s_LoadTime;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(""); }
        internal static Info Get(int h) => s_Scenes.TryGetValue(h, out var i) ? i : null;
        internal static int ActiveHandle => s_Active;

        internal static void Reset(string firstScene)
        {
            s_Scenes.Clear(); s_Order.Clear(); s_Pending.Clear(); s_Next = 0; s_LoadTime = 0;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            s_Scenes[DontDestroyHandle] = new Info { name = "DontDestroyOnLoad", loaded = true };
            s_Active = NewScene(firstScene);
        }
        static int NewScene(string name)
        {
            int h = ++s_Next;
            s_Scenes[h] = new Info { name = name, loaded = true };
            s_Order.Add(h);
            return h;
        }

        public static int sceneCount => s_Order.Count;
        public static int sceneCountInBuildSettings => Player.BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(s_Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded || scene.handle == DontDestroyHandle) return false;
            var old = GetActiveScene();
            s_Active = scene.handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Order[index]);
        /// <summary>
        /// Only an exact name match is found, unlike Unity, which also accepts a path or the last
        /// part of a build-settings name; when nothing matches, the result is handle 0, which is
        /// not valid.
        /// </summary>
        public static Scene GetSceneByName(string name) { foreach (var h in s_Order) if (s_Scenes[h].name == name) return new Scene(h); return new Scene(0); }
        public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < Player.BuildScenes.Count ? GetSceneByName(Player.BuildScenes[index]) : new Scene(0);
        public static Scene CreateScene(string name) => new Scene(NewScene(name));
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null || !scene.IsValid()) throw new ArgumentException("Gameobject is not a root in a scene");
            go.m_Scene = scene.handle;
        }

        static string NameOf(int index)
        {
            if (index < 0 || index >= Player.BuildScenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings"); return null; }
            return Player.BuildScenes[index];
        }
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// The name is not checked, so any name loads (as an empty scene unless Player.SceneSetup
        /// fills it), unlike Unity, which logs an error for a scene not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add(new Pending { name = sceneName, mode = mode });
        /// <summary>
        /// This returns an invalid scene (handle 0), unlike Unity, which returns the scene being
        /// loaded.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters p) { LoadScene(sceneName, p.loadSceneMode); return new Scene(0); }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { name = sceneName, mode = mode, op = op });
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters p) => LoadSceneAsync(sceneName, p.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); return n == null ? null : LoadSceneAsync(n, mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // The unload happens at once and the returned operation is already complete, unlike
            // Unity, which finishes it in a later frame.
            if (!scene.IsValid() || s_Order.Count <= 1 || scene.handle == DontDestroyHandle) return null;
            Unload(scene.handle);
            if (s_Active == scene.handle) SetActiveScene(new Scene(s_Order[0]));
            var op = new AsyncOperation(); op.Complete(); return op;
        }
        /// <summary>
        /// The options are ignored, so UnloadAllEmbeddedSceneObjects behaves the same as None.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);

        static void Unload(int h)
        {
            foreach (var r in Engine.Roots.ToArray()) if (r.m_GO.m_Scene == h) Engine.DestroyNow(r.m_GO);
            s_Scenes[h].loaded = false;
            s_Order.Remove(h);
            sceneUnloaded?.Invoke(new Scene(h));
            s_Scenes.Remove(h);
        }

        // Called at the start of each frame: sync loads happen now; async ones rise to 0.9, then wait for allowSceneActivation.
        internal static void RunPending()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0];
                if (p.op != null)
                {
                    if (p.op.m_Progress < 0.9f) { p.op.m_Progress = Math.Min(0.9f, p.op.m_Progress + 0.3f); return; }
                    if (!p.op.allowSceneActivation) return;
                }
                s_Pending.RemoveAt(0);
                Load(p.name, p.mode);
                p.op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
                foreach (var h in s_Order.ToArray()) Unload(h);
            int nh = NewScene(name);
            var scene = new Scene(nh);
            if (mode == LoadSceneMode.Single) s_Active = nh;
            s_LoadTime = Time.time;
            if (Player.SceneSetup.TryGetValue(name, out var setup) && setup != null)
            {
                int prev = Engine.CreatingScene;
                Engine.CreatingScene = nh;
                try { setup(scene); } catch (Exception e) { Debug.LogException(e); }
                finally { Engine.CreatingScene = prev; }
            }
            try
            {
                if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
                sceneLoaded?.Invoke(scene, mode);
            }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
