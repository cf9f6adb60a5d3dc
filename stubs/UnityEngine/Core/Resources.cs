// Stand-in for UnityEngine's Resources (the engine is not here): assets come from the host's registrations and src/Assets JSON.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetStore.Load(path, systemTypeInstance) as Object;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> result = new List<Object>();
            foreach (object o in AssetStore.LoadAll(path, systemTypeInstance))
            {
                if (o is Object uo)
                    result.Add(uo);
            }
            return result.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (object o in AssetStore.LoadAll(path, typeof(T)))
            {
                if (o is T t)
                    result.Add(t);
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            // The asset is loaded at once, before the request is returned, while Unity loads it in
            // the background.
            request.m_asset = Load(path, type);
            request.Drive(o => o.Complete());
            return request;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)GetBuiltinResource(typeof(T), path);
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            return AssetStore.Load(path, type) as Object;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Drive(o => o.Complete());
            return op;
        }
    }
}
