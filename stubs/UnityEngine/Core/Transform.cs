// Stand-in for UnityEngine's Transform (the engine is not here).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion m_localRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        protected Transform() { }

        public bool hasChanged { get; set; } = true;

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Transform p = parent;
            if (ReferenceEquals(p, null) == false && p.m_destroyed)
                p = null;
            if (ReferenceEquals(p, m_parent))
                return;
            if (p != null && (p == this || p.IsChildOf(this)))
            {
                Debug.LogError(name + " cannot become a child of itself or of something below it.");
                return;
            }
            GameObject go = m_gameObject;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = go != null && go.activeInHierarchy;
            int oldSceneHandle = go != null ? go.scene.handle : 0;

            if (m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null)
                p.m_children.Add(this);
            else if (go != null)
                go.m_sceneHandle = oldSceneHandle;

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                if (p == null)
                    m_localScale = worldScale;
                else
                    m_localScale = DivideSafe(worldScale, p.lossyScale);
            }
            MarkChanged();

            if (go != null)
            {
                bool isActive = go.activeInHierarchy;
                if (wasActive != isActive)
                    ObjectLifecycle.OnHierarchyActiveChanged(go, isActive);
                MessageDispatcher.SendToSubtree(go, "OnTransformParentChanged");
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
                throw new UnityException(name + " has " + m_children.Count + " children; there is none at index " + index + ".");
            return m_children[index];
        }

        public Transform Find(string n)
        {
            if (n == null)
                return null;
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (!child.m_destroyed && child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            if (parent == null)
                return false;
            Transform t = this;
            while (t != null)
            {
                if (ReferenceEquals(t, parent))
                    return true;
                t = t.m_parent;
            }
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray())
                child.SetParent(null, true);
        }

        public int GetSiblingIndex()
        {
            if (m_parent != null)
                return m_parent.m_children.IndexOf(this);
            int index = 0;
            int handle = m_gameObject != null ? m_gameObject.scene.handle : 0;
            foreach (GameObject go in ObjectLifecycle.AllGameObjects())
            {
                if (go.m_transform.m_parent != null || go.m_sceneHandle != handle)
                    continue;
                if (ReferenceEquals(go.m_transform, this))
                    return index;
                index++;
            }
            return 0;
        }

        public void SetSiblingIndex(int index)
        {
            // On a root object this does nothing in this stub, while Unity moves it among the
            // scene's root objects.
            if (m_parent == null)
                return;
            List<Transform> siblings = m_parent.m_children;
            siblings.Remove(this);
            if (index < 0)
                index = 0;
            if (index > siblings.Count)
                index = siblings.Count;
            siblings.Insert(index, this);
            MessageDispatcher.SendToSubtree(m_parent.m_gameObject, "OnTransformChildrenChanged", false);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            if (m_parent != null)
                SetSiblingIndex(m_parent.m_children.Count - 1);
        }

        // Walks the children by index as they stand at each step, so a child moved away during the
        // walk shifts the ones after it down by one.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
                yield return m_children[i];
        }

        // Swaps a GameObject's plain Transform for a subclass (RectTransform), keeping its place and values.
        internal static Transform ReplaceTransform(GameObject go, Type transformType)
        {
            Transform old = go.m_transform;
            Transform t = (Transform)ComponentFactory.Create(transformType);
            t.m_gameObject = go;
            t.m_localPosition = old.m_localPosition;
            t.m_localRotation = old.m_localRotation;
            t.m_localScale = old.m_localScale;
            t.m_parent = old.m_parent;
            if (old.m_parent != null)
            {
                int i = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[i] = t;
            }
            foreach (Transform child in old.m_children)
            {
                child.m_parent = t;
                t.m_children.Add(child);
            }
            old.m_children.Clear();
            old.m_parent = null;
            old.m_destroyed = true;
            int index = go.m_components.IndexOf(old);
            go.m_components[index] = t;
            go.m_transform = t;
            return t;
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; MarkChanged(); }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; MarkChanged(); }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; MarkChanged(); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        private void MarkChanged()
        {
            hasChanged = true;
            foreach (Transform child in m_children)
                child.MarkChanged();
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set
            {
                m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
                MarkChanged();
            }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set
            {
                m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
                MarkChanged();
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores rotations, while Unity's value takes
            // rotated parents into account.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation)
        {
            m_localPosition = localPosition;
            m_localRotation = localRotation;
            MarkChanged();
        }

        public void GetPositionAndRotation(out Vector3 position, out Quaternion rotation)
        {
            position = this.position;
            rotation = this.rotation;
        }

        public void GetLocalPositionAndRotation(out Vector3 localPosition, out Quaternion localRotation)
        {
            localPosition = m_localPosition;
            localRotation = m_localRotation;
        }

        // ---- conversions ----

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
            return DivideSafe(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(new Vector3(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformDirection(float x, float y, float z)
        {
            return TransformDirection(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public Vector3 InverseTransformDirection(float x, float y, float z)
        {
            return InverseTransformDirection(new Vector3(x, y, z));
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = m_localRotation * Vector3.Scale(m_localScale, vector);
            return m_parent == null ? v : m_parent.TransformVector(v);
        }

        public Vector3 TransformVector(float x, float y, float z)
        {
            return TransformVector(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = m_parent == null ? vector : m_parent.InverseTransformVector(vector);
            return DivideSafe(Quaternion.Inverse(m_localRotation) * v, m_localScale);
        }

        public Vector3 InverseTransformVector(float x, float y, float z)
        {
            return InverseTransformVector(new Vector3(x, y, z));
        }

        private static Vector3 DivideSafe(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
        }

        // ---- movement ----

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        // In Space.Self the translation is along the object's own axes.
        public void Translate(Vector3 translation, Space relativeTo)
        {
            Vector3 step = relativeTo == Space.Self ? rotation * translation : translation;
            position += step;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        // Along relativeTo's axes; along the world's when it is null.
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            Quaternion axes = relativeTo == null ? Quaternion.identity : relativeTo.rotation;
            position += axes * translation;
        }

        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        // In Space.Self the turn is about the object's own axes (applied after its rotation), in
        // Space.World about the world's axes (applied before it).
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.World)
                rotation = turn * rotation;
            else
                localRotation = m_localRotation * turn;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                rotation = rotation * Quaternion.AngleAxis(angle, axis);
            else
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target)
        {
            if (target != null)
                LookAt(target.position, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            if (target != null)
                LookAt(target.position, worldUp);
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }
}
