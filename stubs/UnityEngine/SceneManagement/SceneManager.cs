// Stand-in for UnityEngine.SceneManagement.SceneManager (the Unity engine is not on these machines). Scene files are
// not here: the host registers each scene by name with a method that makes its root objects. A load takes effect at
// the start of the next frame: Single unloads every scene but DontDestroyOnLoad; then the new scene's objects are
// made, awoken (Awake, OnEnable) and sceneLoaded is raised.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps the loaded scenes, the active scene and a queue of loads, which ProcessLoads runs in
    /// order, including loads queued while it runs. Reset must run before any load: it makes the
    /// DontDestroyOnLoad scene and an unnamed active scene. While a builder runs,
    /// SceneForNewObjects names the scene that new objects join; it gives null while MakingAssets
    /// is set.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> Loaded = new List<SceneData>();
        private static readonly List<Action> Pending = new List<Action>();
        private static SceneData active;
        private static SceneData building;
        private static int lastHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static SceneData DontDestroyOnLoadScene { get; private set; }

        internal static bool MakingAssets { get; set; }

        internal static SceneData SceneForNewObjects
        {
            get { return MakingAssets ? null : building ?? active; }
        }

        public static int sceneCount
        {
            get { return Loaded.Count; }
        }

        /// <summary>Stand-in only: the host's scene, made by a method that creates its root objects.</summary>
        public static void Register(string sceneName, Action build)
        {
            Builders[sceneName] = build;
        }

        public static bool IsRegistered(string sceneName)
        {
            return Builders.ContainsKey(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            active = scene.Data;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(Loaded.FirstOrDefault(scene => scene.Name == name));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent == null && scene.isLoaded)
                go.MoveToScene(scene.Data);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Action build;
            if (sceneName == null || !Builders.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Pending.Add(() => Load(sceneName, build, mode, operation));
            return operation;
        }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            return Loaded.Concat(new[] { DontDestroyOnLoadScene });
        }

        internal static void ProcessLoads()
        {
            while (Pending.Count > 0)
            {
                Action load = Pending[0];
                Pending.RemoveAt(0);
                load();
            }
        }

        internal static void Reset()
        {
            Pending.Clear();
            Loaded.Clear();
            building = null;
            MakingAssets = false;
            sceneLoaded = null;
            sceneUnloaded = null;
            DontDestroyOnLoadScene = new SceneData { Name = "DontDestroyOnLoad", Handle = ++lastHandle, IsLoaded = true, IsAwake = true };
            active = new SceneData { Name = "", Handle = ++lastHandle, IsLoaded = true, IsAwake = true };
            Loaded.Add(active);
        }

        private static void Load(string sceneName, Action build, LoadSceneMode mode, AsyncOperation operation)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData scene in Loaded.ToArray())
                    Unload(scene);
            SceneData data = new SceneData
            {
                Name = sceneName,
                Handle = ++lastHandle
            };
            Loaded.Add(data);
            building = data;
            try
            {
                build();
            }
            finally
            {
                building = null;
            }
            data.IsLoaded = true;
            if (mode == LoadSceneMode.Single || active == null)
                active = data;
            data.IsAwake = true;
            foreach (GameObject root in data.Roots.ToArray())
                if (root && root.activeSelf)
                    root.Activate();
            sceneLoaded?.Invoke(new Scene(data), mode);
            operation.Complete();
        }

        private static void Unload(SceneData scene)
        {
            if (!Loaded.Remove(scene))
                return;
            foreach (GameObject root in scene.Roots.ToArray())
                if (root)
                    root.DestroyNow();
            scene.IsLoaded = false;
            if (active == scene)
                active = Loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
        }
    }
}
