// Stand-in for UnityEngine's ScriptableObject (the engine is not here).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        // Set once Awake/OnEnable ran (by CreateInstance or after its data was loaded).
        internal bool m_awoken;

        public ScriptableObject()
        {
        }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = Runtime.FindType(className);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("CreateInstance: no ScriptableObject class is named " + className + ".");
                return null;
            }
            return CreateInstance(type);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateInstanceWithoutCallbacks(type);
            if (so != null)
                ObjectLifecycle.AwakeScriptableObject(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // Creates the instance and registers it, leaving Awake/OnEnable to the caller (used while loading data).
        internal static ScriptableObject CreateInstanceWithoutCallbacks(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("CreateInstance: " + (type != null ? type.FullName : "no type") + " is not a ScriptableObject class that can be created.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectLifecycle.RegisterScriptableObject(so);
            return so;
        }

        public void SetDirty()
        {
        }
    }
}
