// Stand-in for the Unity player's frame loop. This is the stand-in's own API (not Unity's), used by stubs/Player
// and the tests:
//   EngineLoop.Configure(dataPath, streamingAssetsPath, persistentDataPath, resourcesPath)  where the assets live
//   EngineLoop.RunFrame(deltaTime)   one frame: FixedUpdate steps, Start, Update, Invoke, coroutines, LateUpdate,
//                                    WaitForEndOfFrame, then the Destroy calls and scene loads of the frame
//   EngineLoop.IsQuitting            set by Application.Quit
//   EngineLoop.Shutdown()            OnApplicationQuit to every script, then everything is destroyed
//   EngineLoop.Reset()               forgets every object, scene, time and setting (a fresh engine for a test)
//   EngineLoop.BeginBuild()/EndBuild()  objects made between them get Awake/OnEnable only at EndBuild
//                                    (after their fields are set), like objects loaded from a scene
//   EngineLoop.SendApplicationPause(bool) / SendApplicationFocus(bool)
//   EngineLoop.Updating              event raised once a frame after the scripts' Update (for plugin stand-ins)
//   EngineLoop.RunOnMainThread(action)  queues work from another thread for the start of the next frame
//   EngineLoop.RootObjects()         every live root object: the loaded scenes' in load order, then
//                                    DontDestroyOnLoad's
//   EngineLoop.BuildObject(name, lines) a live scene object built from lines of the prefab format
//                                    (PrefabLoader.cs); its scripts wake at once, or at EndBuild inside a build
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static List<GameObject> s_gameObjects = new List<GameObject>();
        private static List<WeakReference> s_assets = new List<WeakReference>();
        private static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static int s_buildDepth;
        private static List<MonoBehaviour> s_pending = new List<MonoBehaviour>();
        private static List<Object> s_destroyQueue = new List<Object>();
        private static List<KeyValuePair<float, Object>> s_delayedDestroys = new List<KeyValuePair<float, Object>>();
        private static List<Action> s_mainThread = new List<Action>();
        private static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        private static float s_fixedAccumulator;
        private static bool s_gameAssemblyTried;

        public static bool IsQuitting { get; internal set; }

        // the thread that runs the frames (the first to configure the engine or run a frame)
        private static int s_mainThreadId;

        internal static bool IsMainThread
        {
            get { return s_mainThreadId == 0 || s_mainThreadId == Environment.CurrentManagedThreadId; }
        }

        public static bool InEndOfFrame { get; private set; }

        public static event Action Updating;

        // ---- settings ----
        public static void Configure(string dataPath, string streamingAssetsPath, string persistentDataPath, string resourcesPath)
        {
            s_mainThreadId = Environment.CurrentManagedThreadId;
            Application.s_dataPath = dataPath;
            Application.s_streamingAssetsPath = streamingAssetsPath;
            Application.s_persistentDataPath = persistentDataPath;
            Resources.s_root = resourcesPath;
            if (!string.IsNullOrEmpty(persistentDataPath))
            {
                System.IO.Directory.CreateDirectory(persistentDataPath);
            }
            PlayerPrefs.Reload();
        }

        public static void Reset()
        {
            s_gameObjects.Clear();
            s_assets.Clear();
            s_behaviours.Clear();
            s_buildDepth = 0;
            s_pending.Clear();
            s_destroyQueue.Clear();
            s_delayedDestroys.Clear();
            lock (s_mainThread)
            {
                s_mainThread.Clear();
            }
            s_fixedAccumulator = 0f;
            Updating = null;
            IsQuitting = false;
            InEndOfFrame = false;
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            Application.Reset();
        }

        public static void RunOnMainThread(Action action)
        {
            lock (s_mainThread)
            {
                s_mainThread.Add(action);
            }
        }

        public static GameObject BuildObject(string name, params string[] lines)
        {
            BeginBuild();
            try
            {
                return PrefabLoader.Build(name, lines, name, false);
            }
            finally
            {
                EndBuild();
            }
        }

        public static List<GameObject> RootObjects()
        {
            return SceneManagement.SceneManager.AllRoots();
        }

        // ---- the frame ----
        public static void RunFrame(float deltaTime)
        {
            s_mainThreadId = Environment.CurrentManagedThreadId;
            Time.BeginFrame(deltaTime);
            Action[] queued;
            lock (s_mainThread)
            {
                queued = s_mainThread.ToArray();
                s_mainThread.Clear();
            }
            foreach (Action a in queued)
            {
                Guard(a);
            }
            SceneManagement.SceneManager.UpdateAsyncLoads();

            // FixedUpdate at fixedDeltaTime steps of game time
            s_fixedAccumulator += Time.deltaTime;
            int steps = 0;
            // At most 8 FixedUpdate steps run in one frame, and leftover time is then dropped
            // (deltaTime 0.5 with fixedDeltaTime 0.02 runs 8 steps, leaves 0.34 and resets it to
            // 0). Unity instead bounds the catch-up by clamping the frame time to
            // Time.maximumDeltaTime.
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && steps < 8)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                Time.s_inFixedStep = true;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    MessageCache mc = MessageCache.Get(mb.GetType());
                    if (mc.FixedUpdate != null && mb.m_started && mb.isActiveAndEnabled)
                    {
                        Call(mb, mc.FixedUpdate);
                    }
                }
                Coroutines.Run(Coroutines.WaitFixed);
                Time.s_inFixedStep = false;
            }
            if (s_fixedAccumulator > Time.fixedDeltaTime)
            {
                s_fixedAccumulator = 0f;
            }

            RunStarts();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.Update != null && mb.m_started && mb.isActiveAndEnabled)
                {
                    Call(mb, mc.Update);
                }
            }
            if (Updating != null)
            {
                Guard(Updating);
            }
            Invokes.Run();
            Coroutines.Run(Coroutines.WaitFrame);
            RunStarts();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.LateUpdate != null && mb.m_started && mb.isActiveAndEnabled)
                {
                    Call(mb, mc.LateUpdate);
                }
            }

            InEndOfFrame = true;
            Coroutines.Run(Coroutines.WaitEndOfFrame);
            ProcessDestroys();
            SceneManagement.SceneManager.ProcessLoads();
            ProcessDestroys();
            InEndOfFrame = false;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    MessageCache mc = MessageCache.Get(mb.GetType());
                    if (mc.Start != null)
                    {
                        object r = Call(mb, mc.Start);
                        System.Collections.IEnumerator routine = r as System.Collections.IEnumerator;
                        if (routine != null && !Object.IsNull(mb))
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.OnApplicationQuit != null && !Object.IsNull(mb))
                {
                    Call(mb, mc.OnApplicationQuit);
                }
            }
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!Object.IsNull(go) && ReferenceEquals(go.transform.m_parent, null))
                {
                    DestroyNow(go);
                }
            }
            PlayerPrefs.Save();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.OnApplicationPause != null && mb.isActiveAndEnabled)
                {
                    Call(mb, mc.OnApplicationPause, paused);
                }
            }
        }

        public static void SendApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.OnApplicationFocus != null && mb.isActiveAndEnabled)
                {
                    Call(mb, mc.OnApplicationFocus, focus);
                }
            }
        }

        // ---- calls into scripts: an exception is logged and the frame goes on, as in Unity ----
        public static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        private static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
            }
            return null;
        }

        // ---- registries ----
        internal static void RegisterObject(Object o)
        {
            if (o is GameObject || o is Component)
            {
                return;
            }
            // Assets are held only through weak references, so an asset nothing else references
            // drops out of the lookups once the garbage collector takes it, whereas Unity keeps a
            // loaded asset until it is unloaded.
            s_assets.Add(new WeakReference(o));
        }

        internal static void RegisterGameObject(GameObject go)
        {
            s_gameObjects.Add(go);
            if (!go.m_isAsset)
            {
                go.m_sceneHandle = SceneManagement.SceneManager.ActiveHandle;
                SceneManagement.SceneManager.AddRoot(go);
            }
        }

        // live scene objects (not prefab assets), in creation order
        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.m_destroyed && !go.m_isAsset)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindSceneObjects(Type type, bool includeAll)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_gameObjects.ToArray())
                {
                    if (!go.m_destroyed && (includeAll || (!go.m_isAsset && go.activeInHierarchy)))
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (GameObject go in s_gameObjects.ToArray())
                {
                    if (go.m_destroyed || (!includeAll && (go.m_isAsset || !go.activeInHierarchy)))
                    {
                        continue;
                    }
                    foreach (Component c in go.m_components.ToArray())
                    {
                        if (!c.m_destroyed && type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
            if (!typeof(Component).IsAssignableFrom(type))
            {
                s_assets.RemoveAll(w => !w.IsAlive);
                foreach (WeakReference w in s_assets.ToArray())
                {
                    Object o = w.Target as Object;
                    if (o != null && !o.m_destroyed && type.IsInstanceOfType(o))
                    {
                        yield return o;
                    }
                }
            }
        }

        // a type by its name (short or full), the game's scripts first
        public static Type FindType(string name)
        {
            Type found;
            if (s_types.TryGetValue(name, out found))
            {
                return found;
            }
            found = Type.GetType(name);
            if (found == null)
            {
                if (!s_gameAssemblyTried)
                {
                    // the game's scripts load lazily; make sure they are there to be searched
                    s_gameAssemblyTried = true;
                    try
                    {
                        Assembly.Load("Assembly-CSharp");
                    }
                    catch (Exception)
                    {
                    }
                }
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly a in assemblies)
                {
                    if (a.GetName().Name != "Assembly-CSharp")
                    {
                        continue;
                    }
                    found = FindIn(a, name);
                }
                if (found == null)
                {
                    found = FindIn(typeof(EngineLoop).Assembly, name);
                }
                if (found == null)
                {
                    foreach (Assembly a in assemblies)
                    {
                        if (a.IsDynamic || a.GetName().Name.StartsWith("System") || a.GetName().Name.StartsWith("Microsoft"))
                        {
                            continue;
                        }
                        found = FindIn(a, name);
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (found != null)
            {
                s_types[name] = found;
            }
            return found;
        }

        private static Type FindIn(Assembly a, string name)
        {
            Type t = a.GetType(name);
            if (t != null)
            {
                return t;
            }
            Type[] types;
            try
            {
                types = a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type x in types)
            {
                if (x != null && (x.Name == name || x.FullName == name))
                {
                    return x;
                }
            }
            return null;
        }

        // ---- lifecycle ----
        public static void BeginBuild()
        {
            s_buildDepth++;
        }

        public static void EndBuild()
        {
            s_buildDepth--;
            if (s_buildDepth > 0)
            {
                return;
            }
            s_buildDepth = 0;
            MonoBehaviour[] pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (MonoBehaviour mb in pending)
            {
                mb.m_pending = false;
            }
            foreach (MonoBehaviour mb in pending)
            {
                Activate(mb);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (s_buildDepth > 0)
            {
                mb.m_pending = true;
                s_pending.Add(mb);
                return;
            }
            Activate(mb);
        }

        // Awake (once) and OnEnable for a script whose object is active
        private static void Activate(MonoBehaviour mb)
        {
            if (mb.m_destroyed || ReferenceEquals(mb.m_gameObject, null) || mb.m_gameObject.m_isAsset || !mb.m_gameObject.activeInHierarchy)
            {
                return;
            }
            MessageCache mc = MessageCache.Get(mb.GetType());
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                if (mc.Awake != null)
                {
                    Call(mb, mc.Awake);
                }
            }
            if (mb.m_enabled && !mb.m_onEnableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_onEnableCalled = true;
                if (mc.OnEnable != null)
                {
                    Call(mb, mc.OnEnable);
                }
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.OnDisable != null)
                {
                    Call(mb, mc.OnDisable);
                }
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_pending || mb.m_destroyed)
            {
                return;
            }
            if (mb.m_enabled)
            {
                Activate(mb);
            }
            else
            {
                Deactivate(mb);
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.m_isAsset)
            {
                return;
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectScripts(go, list, true);
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_pending || mb.m_destroyed)
                {
                    continue;
                }
                if (active)
                {
                    Activate(mb);
                }
                else
                {
                    Deactivate(mb);
                    Coroutines.StopAll(mb);
                }
            }
        }

        // the scripts of the object and of the children whose own active switch is on
        private static void CollectScripts(GameObject go, List<MonoBehaviour> list, bool top)
        {
            if (!top && !go.m_activeSelf)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    list.Add(mb);
                }
            }
            foreach (Transform t in go.transform.m_children.ToArray())
            {
                CollectScripts(t.m_gameObject, list, false);
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                s_delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
                return;
            }
            if (!obj.m_destroyPending)
            {
                obj.m_destroyPending = true;
                s_destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            if (s_delayedDestroys.Count > 0)
            {
                float now = Time.time;
                foreach (KeyValuePair<float, Object> kv in s_delayedDestroys.ToArray())
                {
                    if (kv.Key <= now)
                    {
                        s_delayedDestroys.Remove(kv);
                        ScheduleDestroy(kv.Value, 0f);
                    }
                }
            }
            while (s_destroyQueue.Count > 0)
            {
                Object[] queue = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in queue)
                {
                    if (!o.m_destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                // Destroying a Transform destroys its whole GameObject in this stub, whereas Unity
                // refuses, logs an error and leaves the object in place.
                if (c is Transform)
                {
                    if (!ReferenceEquals(c.m_gameObject, null))
                    {
                        DestroyGameObject(c.m_gameObject);
                    }
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Deactivate(mb);
                    EndScript(mb);
                }
                c.m_destroyed = true;
                if (!ReferenceEquals(c.m_gameObject, null))
                {
                    c.m_gameObject.m_components.Remove(c);
                }
                return;
            }
            obj.m_destroyed = true;
        }

        private static void EndScript(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            Invokes.Cancel(mb, null);
            if (mb.m_awoken)
            {
                MessageCache mc = MessageCache.Get(mb.GetType());
                if (mc.OnDestroy != null)
                {
                    Call(mb, mc.OnDestroy);
                }
            }
            s_behaviours.Remove(mb);
            if (mb.m_pending)
            {
                s_pending.Remove(mb);
                mb.m_pending = false;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                CollectScripts(go, scripts, true);
                foreach (MonoBehaviour mb in scripts)
                {
                    if (!mb.m_destroyed)
                    {
                        Deactivate(mb);
                    }
                }
            }
            go.transform.Detach();
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed)
                {
                    EndScript(mb);
                }
            }
            foreach (Transform t in go.transform.m_children.ToArray())
            {
                MarkDestroyed(t.m_gameObject);
            }
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_gameObjects.Remove(go);
        }
    }
}
