// Stand-in for UnityEngine's Object (the engine is not here).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_nextInstanceId = 0;

        private string m_name;
        private int m_instanceId;
        // Set once the object has been destroyed: from then on it compares equal to null.
        internal bool m_destroyed;
        // Set by Destroy until the deferred destruction runs at the end of the frame.
        internal bool m_destroyPending;

        public Object()
        {
            m_instanceId = System.Threading.Interlocked.Increment(ref s_nextInstanceId);
        }

        // Gives a copy made without the constructor an identity of its own.
        internal void AssignNewInstanceId()
        {
            m_instanceId = System.Threading.Interlocked.Increment(ref s_nextInstanceId);
            m_destroyed = false;
            m_destroyPending = false;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name ?? string.Empty; }
        internal virtual void SetName(string value) { m_name = value; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_instanceId; }

        internal bool IsAlive { get { return !m_destroyed; } }

        public override int GetHashCode() { return m_instanceId; }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && Same(this, other as Object);
        }

        public override string ToString()
        {
            if (m_destroyed)
                return "null";
            return name + " (" + GetType().FullName + ")";
        }

        // The engine's rule: a destroyed object counts as null.
        private static bool IsGone(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        private static bool Same(Object a, Object b)
        {
            if (IsGone(a) || IsGone(b))
                return IsGone(a) && IsGone(b);
            return ReferenceEquals(a, b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsGone(exists);
        }

        public static bool operator ==(Object x, Object y) { return Same(x, y); }

        public static bool operator !=(Object x, Object y) { return !Same(x, y); }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed)
                return;
            if (obj is Transform)
            {
                Debug.LogError("The Transform of " + obj.name + " lives as long as its GameObject; destroy the GameObject instead.");
                return;
            }
            ObjectLifecycle.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
        /// asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed)
                return;
            if (obj is Transform)
            {
                Debug.LogError("The Transform of " + obj.name + " lives as long as its GameObject; destroy the GameObject instead.");
                return;
            }
            ObjectLifecycle.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (ReferenceEquals(target, null) || target.m_destroyed)
                return;
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad: " + go.name + " has a parent; only objects at the top of the hierarchy can be kept.");
                return;
            }
            go.m_sceneHandle = SceneRegistry.DontDestroyOnLoadHandle;
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original)
        {
            return ObjectCopier.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return ObjectCopier.Instantiate(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return ObjectCopier.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCopier.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return ObjectCopier.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, parent, true, position, rotation);
        }

        // ---- finding ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T), false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return (T)FindObjectOfType(typeof(T), includeInactive);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectOfType(type, false);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in ObjectLifecycle.FindObjects(type, includeInactive))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in ObjectLifecycle.FindObjects(typeof(T), includeInactive))
                result.Add((T)o);
            return result.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindObjectsOfType(type, false);
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (Object o in ObjectLifecycle.FindObjects(type, includeInactive))
                result.Add(o);
            return result.ToArray();
        }
    }
}
