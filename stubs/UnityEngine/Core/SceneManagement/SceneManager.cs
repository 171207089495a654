// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): a scene is built by the
// builder the host registered under its name. LoadScene loads at the start of the next frame;
// LoadSceneAsync/UnloadSceneAsync finish at the end of the next frame. A single (non-additive) load
// first destroys the objects of all loaded scenes except DontDestroyOnLoad ones. Objects made while a
// builder runs belong to its scene; their Awake/OnEnable run, in execution order, once it returns.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();

        // The host registers one builder per scene name; registering again replaces it.
        public static void RegisterSceneBuilder(string name, Action build)
        {
            s_builders[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return;
            s_pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return null;
            return new AsyncOperation(() => Load(sceneName, mode));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || World.IsDontDestroy(scene._data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var data = scene._data;
            return new AsyncOperation(() =>
            {
                if (data.Loaded) World.UnloadScene(data);
            });
        }

        public static Scene GetActiveScene()
        {
            return new Scene(World.EnsureActive());
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || World.IsDontDestroy(scene._data)) return false;
            World.Active = scene._data;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in World.Scenes)
            {
                if (s.Loaded && s.Name == name && !World.IsDontDestroy(s)) return new Scene(s);
            }
            return new Scene();
        }

        static bool CanLoad(string sceneName)
        {
            if (sceneName != null && s_builders.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        // Frame start: the LoadScene calls of the last frame take effect.
        internal static void LoadPendingScenes()
        {
            while (s_pendingLoads.Count > 0)
            {
                var load = s_pendingLoads[0];
                s_pendingLoads.RemoveAt(0);
                Load(load.Key, load.Value);
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            var scene = World.AddScene(sceneName);
            if (mode == LoadSceneMode.Single || World.Active == null || !World.Active.Loaded) World.Active = scene;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in World.Scenes.ToArray())
                {
                    if (s != scene && !World.IsDontDestroy(s)) World.UnloadScene(s);
                }
            }
            var previous = World.Building;
            World.Building = scene;
            World.BeginBatch();
            try
            {
                s_builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                World.Building = previous;
                World.EndBatch();
            }
        }

        internal static void ResetState()
        {
            s_pendingLoads.Clear();
        }
    }
}
