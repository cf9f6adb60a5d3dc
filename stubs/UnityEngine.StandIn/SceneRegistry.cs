// Part of the engine stand-in: the scenes the host registered, the loaded ones, and loading them.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal sealed class SceneRecord
    {
        public int handle;
        public string name;
        public string path;
        public int buildIndex;
        public bool isLoaded;
    }

    internal static class SceneRegistry
    {
        internal const int DontDestroyOnLoadHandle = -1;
        internal const int AssetHandle = -2;

        private sealed class Registration
        {
            public string name;
            public Action build;
            public int buildIndex;
        }

        private static readonly List<Registration> s_registered = new List<Registration>();
        private static readonly List<SceneRecord> s_loaded = new List<SceneRecord>();
        private static readonly SceneRecord s_dontDestroyOnLoad = new SceneRecord { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", path = string.Empty, buildIndex = -1, isLoaded = true };
        private static int s_nextHandle = 1;
        private static int s_activeHandle;
        private static int s_buildingHandle;
        private static readonly List<Action> s_pendingLoads = new List<Action>();

        internal static void Register(string name, Action build)
        {
            foreach (Registration r in s_registered)
            {
                if (r.name == name)
                {
                    r.build = build;
                    return;
                }
            }
            s_registered.Add(new Registration { name = name, build = build, buildIndex = s_registered.Count });
        }

        internal static int RegisteredCount { get { return s_registered.Count; } }

        internal static SceneRecord Get(int handle)
        {
            if (handle == DontDestroyOnLoadHandle)
                return s_dontDestroyOnLoad;
            foreach (SceneRecord r in s_loaded)
            {
                if (r.handle == handle)
                    return r;
            }
            return null;
        }

        internal static List<SceneRecord> Loaded { get { return s_loaded; } }

        internal static int ActiveHandle
        {
            get
            {
                if (Get(s_activeHandle) == null)
                    s_activeHandle = s_loaded.Count > 0 ? s_loaded[0].handle : 0;
                return s_activeHandle;
            }
        }

        internal static void SetActive(int handle)
        {
            int old = ActiveHandle;
            s_activeHandle = handle;
            if (old != handle)
                SceneManager.RaiseActiveSceneChanged(new Scene(old), new Scene(handle));
        }

        // The scene a new GameObject goes into: the one being built, else the active one (made on demand).
        internal static int TargetHandleForNewObjects()
        {
            if (s_buildingHandle != 0)
                return s_buildingHandle;
            if (ActiveHandle == 0)
            {
                SceneRecord untitled = new SceneRecord { handle = s_nextHandle++, name = string.Empty, path = string.Empty, buildIndex = -1, isLoaded = true };
                s_loaded.Add(untitled);
                s_activeHandle = untitled.handle;
            }
            return ActiveHandle;
        }

        internal static string NameOfBuildIndex(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < s_registered.Count)
                return s_registered[buildIndex].name;
            return null;
        }

        internal static int BuildIndexOf(string name)
        {
            Registration r = Find(name);
            return r != null ? r.buildIndex : -1;
        }

        private static Registration Find(string name)
        {
            if (name == null)
                return null;
            foreach (Registration r in s_registered)
            {
                if (r.name == name)
                    return r;
            }
            // Scenes may also be asked for by path ("Assets/Scenes/MainMenu.unity").
            string shortName = System.IO.Path.GetFileNameWithoutExtension(name);
            foreach (Registration r in s_registered)
            {
                if (r.name == shortName)
                    return r;
            }
            return null;
        }

        internal static bool IsRegistered(string name)
        {
            return Find(name) != null;
        }

        // Loads a scene now: unloads the others (Single), builds it with Awake/OnEnable deferred, then wakes it.
        internal static Scene LoadNow(string name, LoadSceneMode mode)
        {
            return LoadNow(name, mode, null);
        }

        // beforeAwake runs once the scene's objects exist, before their Awake (the engine's BeforeSceneLoad moment).
        internal static Scene LoadNow(string name, LoadSceneMode mode, Action beforeAwake)
        {
            Registration reg = Find(name);
            if (reg == null)
            {
                Debug.LogError("No scene named " + name + " is known, so it cannot be loaded.");
                return new Scene(0);
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneRecord old in s_loaded.ToArray())
                    Unload(old);
            }
            // The path is always built as Assets/Scenes/<name>.unity, whereas the engine reports
            // where the scene asset actually lives.
            SceneRecord record = new SceneRecord { handle = s_nextHandle++, name = reg.name, path = "Assets/Scenes/" + reg.name + ".unity", buildIndex = reg.buildIndex, isLoaded = false };
            s_loaded.Add(record);
            if (mode == LoadSceneMode.Single || ActiveHandle == 0 || ActiveHandle == record.handle)
                SetActive(record.handle);

            int previousBuilding = s_buildingHandle;
            s_buildingHandle = record.handle;
            ObjectLifecycle.BeginDefer();
            try
            {
                if (reg.build != null)
                    reg.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_buildingHandle = previousBuilding;
                record.isLoaded = true;
                if (beforeAwake != null)
                {
                    try { beforeAwake(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (mode == LoadSceneMode.Single)
                {
                    Time.s_levelLoadTime = Time.s_time;
                }
                ObjectLifecycle.EndDefer();
            }
            Scene scene = new Scene(record.handle);
            SceneManager.RaiseSceneLoaded(scene, mode);
            return scene;
        }

        internal static void Unload(SceneRecord record)
        {
            int handle = record.handle;
            ObjectLifecycle.DestroyScene(h => h == handle);
            record.isLoaded = false;
            s_loaded.Remove(record);
            SceneManager.RaiseSceneUnloaded(new Scene(handle));
            if (s_activeHandle == handle)
                s_activeHandle = s_loaded.Count > 0 ? s_loaded[0].handle : 0;
        }

        // SceneManager.LoadScene: the load happens at the end of the current frame, as in the engine.
        internal static void QueueLoad(string name, LoadSceneMode mode)
        {
            s_pendingLoads.Add(() => LoadNow(name, mode));
        }

        internal static void ProcessPendingLoads()
        {
            while (s_pendingLoads.Count > 0)
            {
                Action load = s_pendingLoads[0];
                s_pendingLoads.RemoveAt(0);
                load();
            }
        }

        // SceneManager.LoadSceneAsync: progress rises over a few frames, holds at 0.9 until activation is allowed.
        internal static AsyncOperation LoadAsync(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            if (Find(name) == null)
            {
                Debug.LogError("No scene named " + name + " is known, so it cannot be loaded.");
                return null;
            }
            op.Drive(o =>
            {
                if (o.m_progress < 0.9f)
                {
                    // Progress climbs by a fixed 0.3 per driven step, whatever the scene holds; in
                    // the engine, it follows the actual loading work.
                    o.m_progress = Math.Min(0.9f, o.m_progress + 0.3f);
                    return;
                }
                if (!o.m_allowSceneActivation)
                    return;
                o.m_sceneHandle = LoadNow(name, mode).handle;
                o.Complete();
            });
            return op;
        }

        internal static void Clear()
        {
            s_registered.Clear();
            s_loaded.Clear();
            s_pendingLoads.Clear();
            s_activeHandle = 0;
            s_buildingHandle = 0;
        }
    }
}
