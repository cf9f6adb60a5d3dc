// Stand-in for the Addressables package (the package is not here): keys resolve to what the host registered, to
// data assets under Assets/, or to blank art; scenes load through SceneManager over a few frames.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine.AddressableAssets
{
    public static partial class Addressables
    {
        private static readonly Dictionary<object, ResourceOperation> s_resultOps = new Dictionary<object, ResourceOperation>();
        private static readonly Dictionary<GameObject, ResourceOperation> s_instances = new Dictionary<GameObject, ResourceOperation>();

        internal static string KeyString(object key)
        {
            if (key == null)
                return null;
            AssetReference reference = key as AssetReference;
            if (reference != null)
                return reference.RuntimeKey != null ? reference.RuntimeKey.ToString() : null;
            IResourceLocation location = key as IResourceLocation;
            if (location != null)
                return location.PrimaryKey ?? location.InternalId;
            return key.ToString();
        }

        private static Exception InvalidKey(object key, Type type)
        {
            return new InvalidKeyException(key, type);
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string k = KeyString(key);
            ResourceOperation op = new ResourceOperation("LoadAssetAsync " + k);
            object asset = AssetStore.Load(k, typeof(TObject));
            if (asset != null)
            {
                op.Succeed(asset);
                lock (s_resultOps)
                {
                    s_resultOps[asset] = op;
                }
            }
            else
            {
                op.Fail(InvalidKey(key, typeof(TObject)));
            }
            return new AsyncOperationHandle<TObject>(op);
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            // trackHandle is ignored: the instance is always tracked, so ReleaseInstance finds it
            // even when Addressables would not.
            return Instantiate(key, parent, instantiateInWorldSpace, null, null);
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true)
        {
            // trackHandle is ignored here as well; every instance is tracked.
            return Instantiate(key, parent, true, position, rotation);
        }

        private static AsyncOperationHandle<GameObject> Instantiate(object key, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            string k = KeyString(key);
            ResourceOperation op = new ResourceOperation("InstantiateAsync " + k);
            GameObject prefab = AssetStore.Load(k, typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                op.Fail(InvalidKey(key, typeof(GameObject)));
                return new AsyncOperationHandle<GameObject>(op);
            }
            GameObject instance;
            if (position.HasValue)
                instance = Object.Instantiate(prefab, position.Value, rotation.Value, parent);
            else
                instance = Object.Instantiate(prefab, parent, worldSpace);
            op.m_onRelease = () =>
            {
                lock (s_instances)
                {
                    s_instances.Remove(instance);
                }
                if (instance != null)
                    Object.Destroy(instance);
            };
            lock (s_instances)
            {
                s_instances[instance] = op;
            }
            op.Succeed(instance);
            return new AsyncOperationHandle<GameObject>(op);
        }

        public static bool ReleaseInstance(GameObject instance)
        {
            if (ReferenceEquals(instance, null))
                return false;
            ResourceOperation op;
            lock (s_instances)
            {
                if (!s_instances.TryGetValue(instance, out op))
                    return false;
            }
            op.Release();
            return true;
        }

        public static void Release<TObject>(TObject obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            if (!ReferenceEquals(go, null) && ReleaseInstance(go))
                return;
            ResourceOperation op;
            lock (s_resultOps)
            {
                if (!s_resultOps.TryGetValue(obj, out op))
                    return;
                s_resultOps.Remove(obj);
            }
            op.Release();
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            ResourceOperation op = handle.ValidOp;
            if (op != null)
                op.Release();
        }

        public static void Release(AsyncOperationHandle handle)
        {
            ResourceOperation op = handle.ValidOp;
            if (op != null)
                op.Release();
        }

        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            string k = KeyString(key);
            ResourceOperation op = new ResourceOperation("LoadResourceLocationsAsync " + k);
            List<IResourceLocation> locations = new List<IResourceLocation>();
            if (!string.IsNullOrEmpty(k) && AssetStore.IsKnown(k))
            {
                ResourceLocationBase location = new ResourceLocationBase(k, k, "StandInProvider", type ?? typeof(object));
                location.PrimaryKey = k;
                locations.Add(location);
            }
            op.Succeed(locations);
            return new AsyncOperationHandle<IList<IResourceLocation>>(op);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            string k = KeyString(key);
            ResourceOperation op = new ResourceOperation("LoadSceneAsync " + k);
            AsyncOperation sceneOp = SceneRegistry.IsRegistered(k) ? SceneRegistry.LoadAsync(k, loadMode) : null;
            if (sceneOp == null)
            {
                op.Fail(InvalidKey(key, typeof(SceneInstance)));
                return new AsyncOperationHandle<SceneInstance>(op);
            }
            sceneOp.priority = priority;
            sceneOp.allowSceneActivation = activateOnLoad;
            SceneInstance instance = new SceneInstance(sceneOp);
            op.m_percent = () => activateOnLoad ? sceneOp.progress : sceneOp.progress / 0.9f;
            // Watches the scene load; the handle completes when the load is done (activated, unless held back).
            AsyncOperation watcher = new AsyncOperation();
            watcher.Drive(w =>
            {
                if (sceneOp.isDone || (!activateOnLoad && sceneOp.progress >= 0.9f))
                {
                    op.Succeed(instance);
                    w.Complete();
                }
            });
            op.m_forceComplete = () =>
            {
                for (int i = 0; i < 10 && !op.m_isDone; i++)
                {
                    if (sceneOp.m_onFrame != null && !sceneOp.isDone)
                        sceneOp.m_onFrame(sceneOp);
                    if (watcher.m_onFrame != null && !watcher.isDone)
                        watcher.m_onFrame(watcher);
                }
            };
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        internal static void ClearState()
        {
            lock (s_resultOps)
            {
                s_resultOps.Clear();
            }
            lock (s_instances)
            {
                s_instances.Clear();
            }
        }
    }
}
