// Stand-in for the Addressables package's AssetReference (the package is not here).
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public partial class AssetReference
    {
        [SerializeField]
        private string m_AssetGUID = string.Empty;

        [SerializeField]
        private string m_SubObjectName;

        private AsyncOperationHandle m_Operation;

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        public string AssetGUID { get { return m_AssetGUID; } }

        /// <summary>
        /// SubObjectName is left out of the key here, whereas Addressables appends it in brackets
        /// after the GUID.
        /// </summary>
        public virtual object RuntimeKey { get { return m_AssetGUID ?? string.Empty; } }

        public virtual string SubObjectName
        {
            get { return m_SubObjectName; }
            set { m_SubObjectName = value; }
        }

        public AsyncOperationHandle OperationHandle { get { return m_Operation; } }

        public virtual Object Asset { get { return m_Operation.IsValid() ? m_Operation.Result as Object : null; } }

        public bool IsDone { get { return m_Operation.IsDone; } }

        public bool IsValid()
        {
            return m_Operation.IsValid();
        }

        public virtual bool RuntimeKeyIsValid()
        {
            return Guid.TryParse(RuntimeKey.ToString(), out _);
        }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            AsyncOperationHandle<TObject> handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
            m_Operation = handle;
            return handle;
        }

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Addressables.InstantiateAsync(RuntimeKey, position, rotation, parent, true);
        }

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return Addressables.InstantiateAsync(RuntimeKey, parent, instantiateInWorldSpace, true);
        }

        public virtual void ReleaseAsset()
        {
            if (m_Operation.IsValid())
                Addressables.Release(m_Operation);
            m_Operation = default(AsyncOperationHandle);
        }

        public virtual void ReleaseInstance(GameObject obj)
        {
            Addressables.ReleaseInstance(obj);
        }

        public override string ToString()
        {
            return "AssetReference " + m_AssetGUID;
        }
    }
}
