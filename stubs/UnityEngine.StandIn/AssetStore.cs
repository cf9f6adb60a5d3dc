// Part of the engine stand-in: what Resources.Load and Addressables hand out (registered assets, JSON data assets, blank art).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine.StandIn
{
    internal static class AssetStore
    {
        private static readonly Dictionary<string, object> s_registered = new Dictionary<string, object>();
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        private static readonly object s_lock = new object();
        // Built-in art is keyed by its guid but named as the game's asset list names it.
        private static Dictionary<string, string> s_builtInNames;

        internal static void Register(string key, object asset)
        {
            lock (s_lock)
            {
                s_registered[key] = asset;
            }
            GameObject go = asset as GameObject;
            if (go == null && asset is Component)
                go = ((Component)asset).gameObject;
            if (go != null && go.transform.parent == null)
                go.m_sceneHandle = SceneRegistry.AssetHandle;
        }

        internal static bool IsKnown(string key)
        {
            lock (s_lock)
            {
                if (s_registered.ContainsKey(key))
                    return true;
            }
            return File.Exists(JsonPath(key));
        }

        internal static string JsonPath(string key)
        {
            return Path.Combine(AppContext.BaseDirectory, "Assets", key + ".json");
        }

        // Returns the asset for the key as the type, or null.
        internal static object Load(string key, Type type)
        {
            if (key == null)
                return null;
            if (type == null)
                type = typeof(Object);
            object registered;
            lock (s_lock)
            {
                s_registered.TryGetValue(key, out registered);
            }
            if (registered != null)
            {
                if (registered is Object o && o == null)
                    return null;
                if (type.IsInstanceOfType(registered))
                    return registered;
                GameObject go = registered as GameObject;
                if (go == null && registered is Component)
                    go = ((Component)registered).gameObject;
                if (go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                    return go.GetComponent(type);
                if (go != null && type == typeof(GameObject))
                    return go;
                return null;
            }
            // Asked for as plain Object, a key that is not registered gives null, even where a
            // JSON asset exists; Unity would load whatever asset lies at the path.
            if (!typeof(Object).IsAssignableFrom(type) || type == typeof(Object))
                return null;
            string cacheKey = key + "|" + type.AssemblyQualifiedName;
            lock (s_lock)
            {
                Object cached;
                if (s_loaded.TryGetValue(cacheKey, out cached) && cached != null)
                    return cached;
            }
            Object result = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                result = LoadScriptableObject(key, type);
            else if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                result = CreatePlaceholder(key, type);
            if (result != null)
            {
                lock (s_lock)
                {
                    s_loaded[cacheKey] = result;
                }
            }
            return result;
        }

        private static Object LoadScriptableObject(string key, Type type)
        {
            string path = JsonPath(key);
            if (File.Exists(path))
            {
                if (type.IsAbstract)
                    return null;
                ScriptableObject so = ScriptableObject.CreateInstanceWithoutCallbacks(type);
                if (so == null)
                    return null;
                so.name = Path.GetFileNameWithoutExtension(key);
                try
                {
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(path), so);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                ObjectLifecycle.AwakeScriptableObject(so);
                return so;
            }
            // Assets of the outside packages (font assets and the like) are art: a blank one.
            if (type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
            {
                ScriptableObject so = ScriptableObject.CreateInstanceWithoutCallbacks(type);
                if (so != null)
                {
                    so.name = Path.GetFileNameWithoutExtension(key);
                    ObjectLifecycle.AwakeScriptableObject(so);
                }
                return so;
            }
            return null;
        }

        private static Object CreatePlaceholder(string key, Type type)
        {
            try
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = BuiltInName(key);
                return o;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string BuiltInName(string key)
        {
            lock (s_lock)
            {
                if (s_builtInNames == null)
                {
                    s_builtInNames = new Dictionary<string, string>();
                    string path = JsonPath("ScriptableObjects/ModAssetList");
                    if (File.Exists(path))
                        foreach (JToken asset in JObject.Parse(File.ReadAllText(path))["assets"])
                            s_builtInNames[(string)asset["guid"]["m_value"]] = (string)asset["name"];
                }
                string name;
                return s_builtInNames.TryGetValue(key, out name) ? name : Path.GetFileNameWithoutExtension(key);
            }
        }

        // Every asset whose key lies in the folder (Resources.LoadAll).
        internal static List<object> LoadAll(string folder, Type type)
        {
            List<object> result = new List<object>();
            string prefix = string.IsNullOrEmpty(folder) ? string.Empty : folder.TrimEnd('/') + "/";
            List<string> keys = new List<string>();
            lock (s_lock)
            {
                foreach (string key in s_registered.Keys)
                {
                    if (key == folder || key.StartsWith(prefix, StringComparison.Ordinal))
                        keys.Add(key);
                }
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Assets", folder ?? string.Empty);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.json"))
                {
                    string key = prefix + Path.GetFileNameWithoutExtension(file);
                    if (!keys.Contains(key))
                        keys.Add(key);
                }
            }
            foreach (string key in keys)
            {
                object asset = Load(key, type);
                if (asset != null)
                    result.Add(asset);
            }
            return result;
        }

        internal static void Clear()
        {
            lock (s_lock)
            {
                s_registered.Clear();
                s_loaded.Clear();
            }
        }
    }
}
