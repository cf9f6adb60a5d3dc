// Stand-in for UnityEngine's GameObject (the engine is not here).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal int m_sceneHandle;
        private string m_tag = "Untagged";
        private string m_goName;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            m_goName = name ?? string.Empty;
            m_sceneHandle = SceneRegistry.TargetHandleForNewObjects();
            m_transform = (Transform)ComponentFactory.Create(typeof(Transform));
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            ObjectLifecycle.RegisterGameObject(this);
            if (components != null)
            {
                foreach (Type t in components)
                    AddComponent(t);
            }
        }

        internal override string GetName() { return m_goName ?? string.Empty; }
        internal override void SetName(string value) { m_goName = value; }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is kept in this stub, while Unity accepts only layers 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public string tag
        {
            get { return m_tag; }
            set { m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public Scene scene
        {
            get
            {
                Transform root = m_transform != null ? m_transform.root : null;
                GameObject rootGo = root != null ? root.m_gameObject : this;
                return new Scene(rootGo.m_sceneHandle);
            }
        }

        public bool activeSelf { get { return m_activeSelf; } }

        // True for a tree registered as an asset (a prefab): it takes no part in the life cycle or in finds.
        internal bool IsAsset
        {
            get
            {
                Transform root = m_transform != null ? m_transform.root : null;
                GameObject rootGo = root != null ? root.m_gameObject : this;
                return rootGo.m_sceneHandle == SceneRegistry.AssetHandle;
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed)
                    return false;
                Transform t = m_transform;
                while (t != null)
                {
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                    t = t.m_parent;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_destroyed || m_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                ObjectLifecycle.OnHierarchyActiveChanged(this, isActive);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
                throw new ArgumentNullException("componentType");
            if (m_destroyed)
                throw new InvalidOperationException("AddComponent on a destroyed GameObject.");
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: " + componentType.FullName + " is not a component class that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_transform))
                    return m_transform;
                return Transform.ReplaceTransform(this, componentType);
            }
            foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)attr;
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && needed != componentType && GetComponent(needed) == null && !needed.IsAbstract)
                        AddComponent(needed);
                }
            }
            Component c = ComponentFactory.Create(componentType);
            c.m_gameObject = this;
            m_components.Add(c);
            ObjectLifecycle.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            if (m_destroyed)
                return null;
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            if (m_destroyed)
                return null;
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                    return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o == null);
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            CollectComponents(typeof(T), results);
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            CollectComponents(type, list);
            return list.ToArray();
        }

        public void GetComponents(Type type, List<Component> results)
        {
            results.Clear();
            CollectComponents(type, results);
        }

        internal void CollectComponents<T>(Type type, List<T> results)
        {
            if (m_destroyed)
                return;
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    results.Add((T)(object)c);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (m_destroyed)
                return null;
            if (includeInactive || activeInHierarchy)
            {
                Component c = GetComponent(type);
                if (c != null)
                    return c;
            }
            foreach (Transform child in m_transform.m_children)
            {
                if (!includeInactive && !child.m_gameObject.m_activeSelf)
                    continue;
                Component c = child.m_gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            CollectInChildren(typeof(T), false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(typeof(T), includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        internal void CollectInChildren<T>(Type type, bool includeInactive, List<T> results)
        {
            if (m_destroyed)
                return;
            if (!includeInactive && !activeInHierarchy)
                return;
            CollectInChildrenRecursive(type, includeInactive, results);
        }

        private void CollectInChildrenRecursive<T>(Type type, bool includeInactive, List<T> results)
        {
            CollectComponents(type, results);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (!includeInactive && !child.m_gameObject.m_activeSelf)
                    continue;
                child.m_gameObject.CollectInChildrenRecursive(type, includeInactive, results);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T), false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            if (m_destroyed)
                return null;
            Transform t = m_transform;
            while (t != null)
            {
                if (includeInactive || t.m_gameObject.activeInHierarchy)
                {
                    Component c = t.m_gameObject.GetComponent(type);
                    if (c != null)
                        return c;
                }
                t = t.m_parent;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInParent(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            if (m_destroyed)
                return;
            Transform t = m_transform;
            while (t != null)
            {
                if (includeInactive || t.m_gameObject.activeInHierarchy)
                    t.m_gameObject.CollectComponents(typeof(T), results);
                t = t.m_parent;
            }
        }

        public Component[] GetComponentsInParent(Type type)
        {
            return GetComponentsInParent(type, false);
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Transform t = m_transform;
            while (t != null)
            {
                if (includeInactive || t.m_gameObject.activeInHierarchy)
                    t.m_gameObject.CollectComponents(type, list);
                t = t.m_parent;
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = MessageDispatcher.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("No script took the message " + methodName + ".");
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            Transform t = m_transform;
            while (t != null)
            {
                if (t.m_gameObject.activeInHierarchy && MessageDispatcher.Send(t.m_gameObject, methodName, value))
                    received = true;
                t = t.m_parent;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("No script took the message " + methodName + ".");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("No script below " + name + " took the message " + methodName + ".");
        }

        private static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
                return false;
            bool received = MessageDispatcher.Send(go, methodName, parameter);
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (Broadcast(child.m_gameObject, methodName, parameter))
                    received = true;
            }
            return received;
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool rootOnly = name.StartsWith("/");
            string path = rootOnly ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject go in ObjectLifecycle.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.IsAsset)
                    continue;
                if (rootOnly && go.m_transform.m_parent != null)
                    continue;
                if (go.name != first)
                    continue;
                if (rest == null)
                    return go;
                Transform found = go.m_transform.Find(rest);
                if (found != null && found.m_gameObject.activeInHierarchy)
                    return found.m_gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// No tag list is checked in this stub, so a tag that is not defined gives null, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in ObjectLifecycle.AllGameObjects())
            {
                if (go.activeInHierarchy && go.m_tag == tag && !go.IsAsset)
                    return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in ObjectLifecycle.AllGameObjects())
            {
                if (go.activeInHierarchy && go.m_tag == tag && !go.IsAsset)
                    list.Add(go);
            }
            return list.ToArray();
        }
    }
}
