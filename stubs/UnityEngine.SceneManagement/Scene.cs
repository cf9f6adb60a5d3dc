// Stand-in for UnityEngine.SceneManagement's Scene (the engine is not here).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        private int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle { get { return m_Handle; } }

        private SceneRecord Record { get { return SceneRegistry.Get(m_Handle); } }

        public bool IsValid()
        {
            return Record != null;
        }

        public string name
        {
            get
            {
                SceneRecord r = Record;
                return r != null ? r.name : null;
            }
            set
            {
                SceneRecord r = Record;
                if (r != null)
                    r.name = value;
            }
        }

        public string path
        {
            get
            {
                SceneRecord r = Record;
                return r != null ? r.path : null;
            }
        }

        public int buildIndex
        {
            get
            {
                SceneRecord r = Record;
                return r != null ? r.buildIndex : -1;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneRecord r = Record;
                return r != null && r.isLoaded;
            }
        }

        public bool isDirty { get { return false; } }

        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            // An invalid scene gives an empty list in this stub, where Unity throws an
            // ArgumentException for a scene that is not loaded.
            if (!IsValid())
                return;
            foreach (GameObject go in ObjectLifecycle.AllGameObjects())
            {
                if (go.m_transform.m_parent == null && go.m_sceneHandle == m_Handle)
                    rootGameObjects.Add(go);
            }
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }
    }
}
