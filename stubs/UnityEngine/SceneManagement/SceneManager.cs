// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). No scene files: a load
// asks the player's hook SceneManager.SceneBuilder (stand-in API) for the root objects of the scene named, builds
// them with Awake/OnEnable after the hook returns (like objects read from a scene file), then raises sceneLoaded.
// A Single load first destroys every scene's objects except those given to DontDestroyOnLoad. Loads asked for
// during a frame happen at that frame's end; LoadSceneAsync takes one frame more (progress 0.9 until
// allowSceneActivation). SceneManager.BuildScenes (stand-in API) lists the build's scene names for the indices.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get
            {
                SceneManager.SceneData d = SceneManager.Data(m_Handle);
                return d == null ? null : d.m_name;
            }
        }

        /// <summary>
        /// For any valid scene the path is always Assets/Scenes/ plus the name plus .unity,
        /// whatever the scene is, while Unity returns the scene asset's own path.
        /// </summary>
        public string path
        {
            get
            {
                string n = name;
                return n == null ? "" : "Assets/Scenes/" + n + ".unity";
            }
        }

        public int buildIndex
        {
            get
            {
                string n = name;
                return n == null ? -1 : SceneManager.BuildScenes.IndexOf(n);
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneManager.SceneData d = SceneManager.Data(m_Handle);
                return d != null && d.m_isLoaded;
            }
        }

        public bool isDirty
        {
            get { return false; }
        }

        public int rootCount
        {
            get
            {
                SceneManager.SceneData d = SceneManager.Data(m_Handle);
                return d == null ? 0 : d.m_roots.Count;
            }
        }

        public bool IsValid()
        {
            return SceneManager.Data(m_Handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            SceneManager.SceneData d = SceneManager.Data(m_Handle);
            if (d != null)
            {
                foreach (Transform t in d.m_roots)
                {
                    if (!Object.IsNull(t))
                    {
                        list.Add(t.gameObject);
                    }
                }
            }
            return list.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int m_handle;
            public string m_name;
            public bool m_isLoaded;
            public List<Transform> m_roots = new List<Transform>();
        }

        private sealed class LoadRequest
        {
            public string m_name;
            public LoadSceneMode m_mode;
            public AsyncOperation m_operation;
            public SceneData m_scene;
            public int m_frames;
        }

        internal const int DontDestroyHandle = -1;

        private static Dictionary<int, SceneData> s_scenes = new Dictionary<int, SceneData>();
        private static List<SceneData> s_order = new List<SceneData>();
        private static int s_nextHandle = 2;
        private static int s_activeHandle = 1;
        // where new objects go: the active scene, or the scene being built
        private static int s_creationHandle = 1;
        private static List<LoadRequest> s_asyncLoads = new List<LoadRequest>();
        private static List<LoadRequest> s_loads = new List<LoadRequest>();
        internal static float s_levelLoadTime;

        // Stand-in API, set by the player: builds the root objects of the scene named (called with that scene
        // as the one new objects go to, inside EngineLoop.BeginBuild/EndBuild); returns null for a scene
        // it does not know.
        public static Func<string, IEnumerable<GameObject>> SceneBuilder;

        // Stand-in API: the scenes of the build, in build index order
        public static List<string> BuildScenes = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        internal static void Reset()
        {
            s_scenes.Clear();
            s_order.Clear();
            s_asyncLoads.Clear();
            s_loads.Clear();
            SceneData first = new SceneData();
            first.m_handle = 1;
            first.m_name = "";
            first.m_isLoaded = true;
            s_scenes[1] = first;
            s_order.Add(first);
            SceneData ddol = new SceneData();
            ddol.m_handle = DontDestroyHandle;
            ddol.m_name = "DontDestroyOnLoad";
            ddol.m_isLoaded = true;
            s_scenes[DontDestroyHandle] = ddol;
            s_nextHandle = 2;
            s_activeHandle = 1;
            s_creationHandle = 1;
            s_levelLoadTime = 0f;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static SceneData Data(int handle)
        {
            SceneData d;
            return s_scenes.TryGetValue(handle, out d) ? d : null;
        }

        internal static int ActiveHandle
        {
            get { return s_creationHandle; }
        }

        // ---- roots ----
        internal static void AddRoot(GameObject go)
        {
            if (go.m_isAsset)
            {
                return;
            }
            SceneData d = Data(go.m_sceneHandle);
            if (d == null)
            {
                go.m_sceneHandle = s_activeHandle;
                d = Data(s_activeHandle);
            }
            if (d != null && !d.m_roots.Contains(go.transform))
            {
                d.m_roots.Add(go.transform);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            SceneData d = Data(go.m_sceneHandle);
            if (d != null)
            {
                d.m_roots.Remove(go.transform);
            }
        }

        internal static List<Transform> RootList(GameObject go)
        {
            SceneData d = Data(go.m_sceneHandle);
            return d == null ? null : d.m_roots;
        }

        internal static List<GameObject> AllRoots()
        {
            List<GameObject> list = new List<GameObject>();
            List<SceneData> scenes = new List<SceneData>(s_order);
            scenes.Add(Data(DontDestroyHandle));
            foreach (SceneData d in scenes)
            {
                if (d == null || !d.m_isLoaded)
                {
                    continue;
                }
                foreach (Transform t in d.m_roots.ToArray())
                {
                    if (!Object.IsNull(t))
                    {
                        list.Add(t.gameObject);
                    }
                }
            }
            return list;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_sceneHandle == DontDestroyHandle || root.m_isAsset)
            {
                return;
            }
            RemoveRoot(root);
            root.m_sceneHandle = DontDestroyHandle;
            AddRoot(root);
        }

        // ---- queries ----
        public static int sceneCount
        {
            get
            {
                int n = 0;
                foreach (SceneData d in s_order)
                {
                    if (d.m_isLoaded)
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        public static int sceneCountInBuildSettings
        {
            get { return BuildScenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_activeHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = Data(scene.handle);
            if (d == null || !d.m_isLoaded || d.m_handle == DontDestroyHandle)
            {
                Debug.LogWarning("SceneManager.SetActiveScene: scene '" + (d == null ? "" : d.m_name) + "' is not loaded");
                return false;
            }
            Scene previous = GetActiveScene();
            s_activeHandle = d.m_handle;
            if (s_creationHandle != d.m_handle && !s_building)
            {
                s_creationHandle = d.m_handle;
            }
            if (previous.handle != d.m_handle && activeSceneChanged != null)
            {
                activeSceneChanged(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            for (int i = s_order.Count - 1; i >= 0; i--)
            {
                if (s_order[i].m_name == name)
                {
                    return new Scene(s_order[i].m_handle);
                }
            }
            return new Scene(0);
        }

        public static Scene GetSceneAt(int index)
        {
            int n = 0;
            foreach (SceneData d in s_order)
            {
                if (d.m_isLoaded)
                {
                    if (n == index)
                    {
                        return new Scene(d.m_handle);
                    }
                    n++;
                }
            }
            // An index outside the loaded scenes gives an invalid Scene here, while Unity throws
            // an ArgumentException.
            return new Scene(0);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= BuildScenes.Count)
            {
                return new Scene(0);
            }
            return GetSceneByName(BuildScenes[buildIndex]);
        }

        // ---- loading ----
        private static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildScenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
                return null;
            }
            return BuildScenes[sceneBuildIndex];
        }

        private static LoadRequest Request(string sceneName, LoadSceneMode mode)
        {
            LoadRequest r = new LoadRequest();
            r.m_name = sceneName;
            r.m_mode = mode;
            r.m_scene = new SceneData();
            r.m_scene.m_handle = s_nextHandle++;
            r.m_scene.m_name = sceneName;
            s_scenes[r.m_scene.m_handle] = r.m_scene;
            s_order.Add(r.m_scene);
            return r;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null)
            {
                return;
            }
            s_loads.Add(Request(sceneName, mode));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(NameOf(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // A bad build index reaches this point as null and gets an operation that is already
            // complete. An unknown name is only found out when the load runs at a later frame end.
            // Unity reports both at call time and returns no operation.
            if (sceneName == null)
            {
                op.Complete();
                return op;
            }
            LoadRequest r = Request(sceneName, mode);
            r.m_operation = op;
            s_asyncLoads.Add(r);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        }

        // called at the start of each frame: async loads become due after a frame, once activation is allowed
        internal static void UpdateAsyncLoads()
        {
            foreach (LoadRequest r in s_asyncLoads.ToArray())
            {
                r.m_frames++;
                r.m_operation.m_progress = 0.9f;
                if (r.m_frames >= 2 && r.m_operation.allowSceneActivation)
                {
                    s_asyncLoads.Remove(r);
                    s_loads.Add(r);
                }
            }
        }

        private static bool s_building;

        // called at the end of each frame
        internal static void ProcessLoads()
        {
            while (s_loads.Count > 0)
            {
                LoadRequest r = s_loads[0];
                s_loads.RemoveAt(0);
                Load(r);
            }
        }

        private static void Load(LoadRequest r)
        {
            // loaded before the old scenes go, so that the active scene passes to it (not to a new empty one)
            r.m_scene.m_isLoaded = true;
            if (r.m_mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in s_order.ToArray())
                {
                    if (d == r.m_scene || d.m_handle == DontDestroyHandle || !d.m_isLoaded)
                    {
                        continue;
                    }
                    Unload(d);
                }
            }
            s_creationHandle = r.m_scene.m_handle;
            if (r.m_mode == LoadSceneMode.Single || Data(s_activeHandle) == null)
            {
                SetActiveScene(new Scene(r.m_scene.m_handle));
            }
            s_building = true;
            EngineLoop.BeginBuild();
            try
            {
                IEnumerable<GameObject> roots = SceneBuilder == null ? null : SceneBuilder(r.m_name);
                // An unknown name still leaves an empty scene loaded, and it becomes the active
                // scene whenever the active scene was replaced. A Single load has already unloaded
                // the other scenes by this point, and sceneLoaded is still raised. Unity loads
                // nothing for a scene that is missing from the build settings.
                if (roots == null)
                {
                    Debug.LogError("Scene '" + r.m_name + "' couldn't be loaded because it has not been added to the build settings (no SceneBuilder entry)");
                }
                else
                {
                    foreach (GameObject go in roots)
                    {
                        if (Object.IsNull(go) || !ReferenceEquals(go.transform.parent, null) || go.m_sceneHandle == DontDestroyHandle)
                        {
                            continue;
                        }
                        RemoveRoot(go);
                        go.m_sceneHandle = r.m_scene.m_handle;
                        AddRoot(go);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_building = false;
                s_creationHandle = s_activeHandle;
                EngineLoop.EndBuild();
            }
            s_levelLoadTime = Time.time;
            if (r.m_operation != null)
            {
                r.m_operation.Complete();
            }
            if (sceneLoaded != null)
            {
                EngineLoop.Guard(() => sceneLoaded(new Scene(r.m_scene.m_handle), r.m_mode));
            }
        }

        private static void Unload(SceneData d)
        {
            foreach (Transform t in d.m_roots.ToArray())
            {
                if (!Object.IsNull(t))
                {
                    EngineLoop.DestroyNow(t.gameObject);
                }
            }
            d.m_roots.Clear();
            d.m_isLoaded = false;
            s_order.Remove(d);
            s_scenes.Remove(d.m_handle);
            if (s_activeHandle == d.m_handle)
            {
                s_activeHandle = FirstLoadedHandle();
                s_creationHandle = s_activeHandle;
            }
            if (sceneUnloaded != null)
            {
                Scene s = new Scene(d.m_handle);
                EngineLoop.Guard(() => sceneUnloaded(s));
            }
        }

        private static int FirstLoadedHandle()
        {
            foreach (SceneData d in s_order)
            {
                if (d.m_isLoaded && d.m_handle != DontDestroyHandle && s_scenes.ContainsKey(d.m_handle))
                {
                    return d.m_handle;
                }
            }
            // no scene left: a fresh empty one takes new objects
            SceneData empty = new SceneData();
            empty.m_handle = s_nextHandle++;
            empty.m_name = "";
            empty.m_isLoaded = true;
            s_scenes[empty.m_handle] = empty;
            s_order.Add(empty);
            return empty.m_handle;
        }

        public static bool UnloadScene(string sceneName)
        {
            Scene s = GetSceneByName(sceneName);
            return UnloadScene(s);
        }

        public static bool UnloadScene(int sceneBuildIndex)
        {
            string n = NameOf(sceneBuildIndex);
            return n != null && UnloadScene(n);
        }

        public static bool UnloadScene(Scene scene)
        {
            SceneData d = Data(scene.handle);
            if (d == null || !d.m_isLoaded || d.m_handle == DontDestroyHandle || sceneCount <= 1)
            {
                return false;
            }
            Unload(d);
            return true;
        }

        /// <summary>
        /// In all three overloads the unload happens at once, and the operation handed back is
        /// already complete, whether or not any scene was unloaded. In Unity the unload runs over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            UnloadScene(sceneName);
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation op = new AsyncOperation();
            UnloadScene(scene);
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation();
            UnloadScene(sceneBuildIndex);
            op.Complete();
            return op;
        }

        /// <summary>
        /// A destroyed or non-root object, or an invalid scene, is ignored here without any
        /// message, while Unity throws an ArgumentException.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (Object.IsNull(go) || !ReferenceEquals(go.transform.parent, null) || Data(scene.handle) == null)
            {
                return;
            }
            RemoveRoot(go);
            go.m_sceneHandle = scene.handle;
            AddRoot(go);
        }
    }
}
