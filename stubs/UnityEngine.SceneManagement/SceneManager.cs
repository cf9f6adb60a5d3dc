// Stand-in for UnityEngine.SceneManagement's SceneManager (the engine is not here): scenes are what the host registered.
using System;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public partial class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return SceneRegistry.Loaded.Count; } }

        public static int loadedSceneCount { get { return SceneRegistry.Loaded.FindAll(r => r.isLoaded).Count; } }

        public static int sceneCountInBuildSettings { get { return SceneRegistry.RegisteredCount; } }

        public static Scene GetActiveScene()
        {
            return new Scene(SceneRegistry.ActiveHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded || scene.handle == SceneRegistry.DontDestroyOnLoadHandle)
                return false;
            SceneRegistry.SetActive(scene.handle);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= SceneRegistry.Loaded.Count)
                throw new ArgumentException("There are " + SceneRegistry.Loaded.Count + " scenes loaded; none at index " + index + ".");
            return new Scene(SceneRegistry.Loaded[index].handle);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneRecord r in SceneRegistry.Loaded)
            {
                if (r.name == name || r.path == name)
                    return new Scene(r.handle);
            }
            return new Scene(0);
        }

        /// <summary>
        /// A bare scene name matches here as well; Unity's GetSceneByPath matches only the full
        /// path.
        /// </summary>
        public static Scene GetSceneByPath(string scenePath)
        {
            return GetSceneByName(scenePath);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneRecord r in SceneRegistry.Loaded)
            {
                if (r.buildIndex == buildIndex)
                    return new Scene(r.handle);
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!SceneRegistry.IsRegistered(sceneName))
            {
                Debug.LogError("No scene named " + sceneName + " is known, so it cannot be loaded.");
                return;
            }
            SceneRegistry.QueueLoad(sceneName, mode);
        }

        /// <summary>
        /// The physics mode is ignored and the returned scene is always invalid, whereas Unity
        /// returns the scene being loaded and can give it its own physics.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters)
        {
            LoadScene(sceneName, parameters.loadSceneMode);
            return new Scene(0);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = SceneRegistry.NameOfBuildIndex(sceneBuildIndex);
            if (name == null)
            {
                Debug.LogError("No scene has build index " + sceneBuildIndex + ", so none was loaded.");
                return;
            }
            LoadScene(name, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return SceneRegistry.LoadAsync(sceneName, mode);
        }

        /// <summary>
        /// The physics mode is ignored here, unlike Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters)
        {
            return SceneRegistry.LoadAsync(sceneName, parameters.loadSceneMode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = SceneRegistry.NameOfBuildIndex(sceneBuildIndex);
            if (name == null)
            {
                Debug.LogError("No scene has build index " + sceneBuildIndex + ", so none was loaded.");
                return null;
            }
            return SceneRegistry.LoadAsync(name, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return UnloadSceneAsync(scene, UnloadSceneOptions.None);
        }

        /// <summary>
        /// The options are ignored in this stub; Unity acts on UnloadAllEmbeddedSceneObjects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            SceneRecord record = SceneRegistry.Get(scene.handle);
            if (record == null || record.handle == SceneRegistry.DontDestroyOnLoadHandle)
                throw new ArgumentException("That scene is not loaded, or cannot be unloaded.");
            SceneRegistry.Unload(record);
            AsyncOperation op = new AsyncOperation();
            op.Drive(o => o.Complete());
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null)
                throw new ArgumentException("MoveGameObjectToScene was given no GameObject.");
            if (!scene.IsValid())
                throw new ArgumentException("MoveGameObjectToScene was given a scene that does not exist.");
            if (go.transform.parent != null)
                throw new ArgumentException(go.name + " has a parent; only top-level objects move between scenes.");
            go.m_sceneHandle = scene.handle;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null)
                return;
            foreach (UnityAction<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try { h(scene, mode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            UnityAction<Scene> handler = sceneUnloaded;
            if (handler == null)
                return;
            foreach (UnityAction<Scene> h in handler.GetInvocationList())
            {
                try { h(scene); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void RaiseActiveSceneChanged(Scene previous, Scene next)
        {
            UnityAction<Scene, Scene> handler = activeSceneChanged;
            if (handler == null)
                return;
            foreach (UnityAction<Scene, Scene> h in handler.GetInvocationList())
            {
                try { h(previous, next); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
