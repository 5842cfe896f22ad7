// Stand-in for Unity's scene management: a scene is loaded by running the builder that the host registered for its name; Awake and OnEnable of what it built come after the builder returns.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        private static int nextHandle;

        internal readonly string name;
        internal readonly int handle;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isLoaded;

        internal SceneData(string name)
        {
            this.name = name;
            handle = ++nextHandle;
        }
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data != null ? data.name : null; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public int handle
        {
            get { return data != null ? data.handle : 0; }
        }

        public bool IsValid()
        {
            return data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            if (data == null)
            {
                throw new ArgumentException("The scene is invalid.");
            }
            if (!data.isLoaded)
            {
                throw new ArgumentException("The scene is not loaded.");
            }
            return data.roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.data == data;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        private sealed class PendingOp
        {
            internal string name;
            internal LoadSceneMode mode;
            internal SceneData unload;
            internal AsyncOperation op;
        }

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<PendingOp> pending = new List<PendingOp>();
        private static SceneData activeScene;
        private static SceneData dontDestroyScene;
        private static SceneData loadingScene;
        private static List<MonoBehaviour> loadDeferred;

        // Stand-in only: the host names the code that builds each scene.
        public static void RegisterBuilder(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                LogUnknown(sceneName);
                return;
            }
            // The scene is built and woken here before LoadScene returns, while Unity finishes a
            // LoadScene only in the next frame.
            Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                LogUnknown(sceneName);
                return null;
            }
            PendingOp p = new PendingOp();
            p.name = sceneName;
            p.mode = mode;
            p.op = new AsyncOperation();
            pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // This stub also unloads the last loaded scene, which Unity refuses as not supported.
            if (scene.data == null || !scenes.Contains(scene.data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            PendingOp p = new PendingOp();
            p.unload = scene.data;
            p.op = new AsyncOperation();
            pending.Add(p);
            return p.op;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in scenes)
            {
                if (s.name == name)
                {
                    return new Scene(s);
                }
            }
            return new Scene(null);
        }

        // The loaded scenes (those being unloaded or loaded too), not the DontDestroyOnLoad one.
        public static int sceneCount
        {
            get { return scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                throw new ArgumentException("Invalid scene index " + index);
            }
            return new Scene(scenes[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeScene);
        }

        private static void LogUnknown(string sceneName)
        {
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in scenes.ToArray())
                {
                    Unload(s);
                }
            }
            SceneData scene = new SceneData(sceneName);
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null)
            {
                activeScene = scene;
            }
            SceneData outerScene = loadingScene;
            List<MonoBehaviour> outerDeferred = loadDeferred;
            List<MonoBehaviour> deferred = new List<MonoBehaviour>();
            loadingScene = scene;
            loadDeferred = deferred;
            try
            {
                builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                loadingScene = outerScene;
                loadDeferred = outerDeferred;
            }
            scene.isLoaded = true;
            Engine.WakeAll(deferred);
        }

        private static void Unload(SceneData scene)
        {
            scenes.Remove(scene);
            foreach (GameObject root in scene.roots.ToArray())
            {
                Engine.DestroyNow(root);
            }
            scene.isLoaded = false;
            if (activeScene == scene)
            {
                activeScene = scenes.Count > 0 ? scenes[0] : null;
            }
        }

        // At the start of a frame: the loads and unloads asked for since the last one.
        internal static void RunPending()
        {
            PendingOp[] ops = pending.ToArray();
            pending.Clear();
            // Every load asked for since the last frame finishes whole here, with progress set to
            // 0.9 just before the build, while an async load in Unity can take several frames.
            foreach (PendingOp p in ops)
            {
                if (p.unload != null)
                {
                    if (scenes.Contains(p.unload))
                    {
                        Unload(p.unload);
                    }
                }
                else
                {
                    p.op.progress = 0.9f;
                    Load(p.name, p.mode);
                }
                p.op.Complete();
            }
        }

        internal static bool IsLoading
        {
            get { return loadingScene != null; }
        }

        internal static void DeferUntilLoaded(MonoBehaviour b)
        {
            loadDeferred.Add(b);
        }

        // A new root goes into the scene being loaded, else the given scene, else the active one.
        internal static void AddRoot(GameObject go, SceneData scene)
        {
            if (scene == null)
            {
                scene = loadingScene;
            }
            if (scene == null)
            {
                if (activeScene == null)
                {
                    activeScene = new SceneData("Untitled");
                    activeScene.isLoaded = true;
                    scenes.Add(activeScene);
                }
                scene = activeScene;
            }
            go.sceneData = scene;
            scene.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.sceneData != null)
            {
                go.sceneData.roots.Remove(go);
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (dontDestroyScene == null)
            {
                dontDestroyScene = new SceneData("DontDestroyOnLoad");
                dontDestroyScene.isLoaded = true;
            }
            if (go.sceneData == dontDestroyScene)
            {
                return;
            }
            RemoveRoot(go);
            go.sceneData = dontDestroyScene;
            dontDestroyScene.roots.Add(go);
        }

        // Every scene with objects: the loaded ones in load order, then the DontDestroyOnLoad one.
        internal static IEnumerable<SceneData> AllScenes()
        {
            foreach (SceneData s in scenes.ToArray())
            {
                yield return s;
            }
            if (dontDestroyScene != null)
            {
                yield return dontDestroyScene;
            }
        }

        internal static void Reset()
        {
            scenes.Clear();
            pending.Clear();
            activeScene = null;
            dontDestroyScene = null;
            loadingScene = null;
            loadDeferred = null;
        }
    }
}
