// Part of the engine stand-in: the object registry and the MonoBehaviour life cycle (Awake, OnEnable, Start, Update …, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class ObjectLifecycle
    {
        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> s_scriptableObjects = new List<ScriptableObject>();
        private static readonly Dictionary<Type, int> s_executionOrder = new Dictionary<Type, int>();
        private static int s_deadGameObjects;
        private static int s_deadBehaviours;
        // Above zero while a per-frame pass walks s_behaviours by index (no compaction then).
        private static int s_iterating;

        // While above zero (a scene being built, a tree being copied), added components wait for EndDefer to wake.
        private static int s_deferDepth;
        private static List<MonoBehaviour> s_pending = new List<MonoBehaviour>();

        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> s_timedDestroys = new List<KeyValuePair<Object, float>>();

        // ---- registry ----

        internal static void RegisterGameObject(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_scriptableObjects.Add(so);
        }

        // Live GameObjects in creation order (a snapshot, safe against changes while iterating).
        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> result = new List<GameObject>(s_gameObjects.Count);
            foreach (GameObject go in s_gameObjects)
            {
                if (!go.m_destroyed)
                    result.Add(go);
            }
            return result;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!go.IsAsset && (includeInactive || go.activeInHierarchy))
                        result.Add(go);
                }
                return result;
            }
            bool componentLike = typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object);
            if (componentLike)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (go.IsAsset || !(includeInactive || go.activeInHierarchy))
                        continue;
                    foreach (Component c in go.m_components)
                    {
                        if (!c.m_destroyed && type.IsInstanceOfType(c))
                            result.Add(c);
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (ScriptableObject so in s_scriptableObjects.ToArray())
                {
                    if (!so.m_destroyed && type.IsInstanceOfType(so))
                        result.Add(so);
                }
            }
            return result;
        }

        private static int ExecutionOrder(Type type)
        {
            int order;
            if (!s_executionOrder.TryGetValue(type, out order))
            {
                DefaultExecutionOrder attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                order = attr != null ? attr.order : 0;
                s_executionOrder[type] = order;
            }
            return order;
        }

        // ---- adding and waking ----

        internal static void BeginDefer()
        {
            s_deferDepth++;
        }

        internal static void EndDefer()
        {
            s_deferDepth--;
            if (s_deferDepth > 0)
                return;
            s_deferDepth = 0;
            ProcessPending();
        }

        internal static bool Deferring { get { return s_deferDepth > 0; } }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            InsertBehaviour(mb);
            if (s_deferDepth > 0)
            {
                mb.m_pendingAwake = true;
                s_pending.Add(mb);
                return;
            }
            GameObject go = mb.m_gameObject;
            if (go.activeInHierarchy && !go.IsAsset)
                AwakeAndEnable(mb);
        }

        private static void InsertBehaviour(MonoBehaviour mb)
        {
            // Mid-pass, append, so that the pass's indices stay put.
            if (s_iterating > 0)
            {
                s_behaviours.Add(mb);
                return;
            }
            int order = ExecutionOrder(mb.GetType());
            int i = s_behaviours.Count;
            while (i > 0 && ExecutionOrder(s_behaviours[i - 1].GetType()) > order)
                i--;
            s_behaviours.Insert(i, mb);
        }

        private static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                List<MonoBehaviour> list = s_pending;
                s_pending = new List<MonoBehaviour>();
                // Stable sort by execution order, creation order otherwise.
                List<KeyValuePair<int, MonoBehaviour>> ordered = new List<KeyValuePair<int, MonoBehaviour>>();
                for (int i = 0; i < list.Count; i++)
                    ordered.Add(new KeyValuePair<int, MonoBehaviour>(i, list[i]));
                ordered.Sort((a, b) =>
                {
                    int c = ExecutionOrder(a.Value.GetType()).CompareTo(ExecutionOrder(b.Value.GetType()));
                    return c != 0 ? c : a.Key.CompareTo(b.Key);
                });
                foreach (MonoBehaviour mb in list)
                    mb.m_pendingAwake = false;
                foreach (KeyValuePair<int, MonoBehaviour> pair in ordered)
                {
                    MonoBehaviour mb = pair.Value;
                    if (mb.m_destroyed || mb.m_gameObject == null || mb.m_gameObject.m_destroyed)
                        continue;
                    if (mb.m_gameObject.activeInHierarchy && !mb.m_gameObject.IsAsset)
                        AwakeAndEnable(mb);
                }
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                MessageDispatcher.Call(mb, "Awake");
            }
            if (mb.m_destroyed || mb.m_destroyPending)
                return;
            if (mb.m_enabled && !mb.m_onEnableCalled && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_onEnableCalled = true;
                MessageDispatcher.Call(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_onEnableCalled)
                return;
            mb.m_onEnableCalled = false;
            MessageDispatcher.Call(mb, "OnDisable");
        }

        internal static void AwakeScriptableObject(ScriptableObject so)
        {
            if (so.m_awoken)
                return;
            so.m_awoken = true;
            MessageDispatcher.Call(so, "Awake");
            if (!so.m_destroyed)
                MessageDispatcher.Call(so, "OnEnable");
        }

        // ---- activation ----

        // Called when go's activeInHierarchy flipped; walks the part of its subtree that flipped with it.
        internal static void OnHierarchyActiveChanged(GameObject go, bool isActive)
        {
            if (go.IsAsset)
                return;
            List<GameObject> flipped = new List<GameObject>();
            CollectFlipped(go, flipped);
            foreach (GameObject g in flipped)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_destroyed || mb.m_pendingAwake)
                        continue;
                    if (isActive)
                    {
                        if (g.activeInHierarchy)
                            AwakeAndEnable(mb);
                    }
                    else
                    {
                        Disable(mb);
                        CoroutineScheduler.StopAll(mb);
                    }
                }
            }
        }

        private static void CollectFlipped(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.m_transform.m_children)
            {
                if (child.m_gameObject.m_activeSelf)
                    CollectFlipped(child.m_gameObject, result);
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || mb.m_destroyed || mb.m_pendingAwake || mb.m_gameObject == null)
                return;
            GameObject go = mb.m_gameObject;
            if (!go.activeInHierarchy || go.IsAsset)
                return;
            if (mb.m_enabled)
                AwakeAndEnable(mb);
            else
                Disable(mb);
        }

        // ---- per-frame messages ----

        private static bool Runs(MonoBehaviour mb)
        {
            if (mb == null || mb.m_destroyed || !mb.m_awoken || mb.m_pendingAwake || !mb.m_enabled)
                return false;
            GameObject go = mb.m_gameObject;
            return go != null && go.activeInHierarchy && !go.IsAsset;
        }

        private static void StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.m_started)
                return;
            mb.m_started = true;
            MethodInfo start = MessageDispatcher.FindMethod(mb.GetType(), "Start", 0);
            if (start == null)
                return;
            object result = MessageDispatcher.InvokeMethod(start, mb, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
                CoroutineScheduler.Start(mb, routine, "Start");
        }

        internal static void RunStarts()
        {
            s_iterating++;
            try
            {
                int count = s_behaviours.Count;
                for (int i = 0; i < count && i < s_behaviours.Count; i++)
                {
                    MonoBehaviour mb = s_behaviours[i];
                    if (Runs(mb) && !mb.m_started)
                        StartIfNeeded(mb);
                }
            }
            finally
            {
                s_iterating--;
            }
        }

        // Calls a per-frame message (Update, LateUpdate, FixedUpdate) on every running behaviour.
        internal static void RunMessage(string name)
        {
            s_iterating++;
            try
            {
                int count = s_behaviours.Count;
                for (int i = 0; i < count && i < s_behaviours.Count; i++)
                {
                    MonoBehaviour mb = s_behaviours[i];
                    if (!Runs(mb))
                        continue;
                    if (!mb.m_started)
                    {
                        StartIfNeeded(mb);
                        if (!Runs(mb))
                            continue;
                    }
                    MethodInfo m = MessageDispatcher.FindMethod(mb.GetType(), name, 0);
                    if (m != null)
                        MessageDispatcher.InvokeMethod(m, mb, null);
                }
            }
            finally
            {
                s_iterating--;
            }
        }

        // Calls a parameterless message on every awake behaviour of live objects (OnApplicationQuit …).
        internal static void Broadcast(string name)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb == null || mb.m_destroyed || !mb.m_awoken || mb.m_gameObject == null || mb.m_gameObject.IsAsset)
                    continue;
                if (MessageDispatcher.Has(mb.GetType(), name))
                    MessageDispatcher.Call(mb, name);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                s_timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.s_time + t));
                return;
            }
            if (obj.m_destroyPending)
                return;
            obj.m_destroyPending = true;
            s_destroyQueue.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            for (int i = 0; i < s_timedDestroys.Count; i++)
            {
                if (s_timedDestroys[i].Value <= Time.s_time + 1e-5f)
                {
                    Object o = s_timedDestroys[i].Key;
                    s_timedDestroys.RemoveAt(i);
                    i--;
                    if (!o.m_destroyed && !o.m_destroyPending)
                    {
                        o.m_destroyPending = true;
                        s_destroyQueue.Add(o);
                    }
                }
            }
            int guard = 0;
            while (s_destroyQueue.Count > 0 && guard++ < 1000)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
            Compact();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                DestroyComponent(c);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                if (so.m_awoken)
                {
                    MessageDispatcher.Call(so, "OnDisable");
                    MessageDispatcher.Call(so, "OnDestroy");
                }
                so.m_destroyed = true;
                s_scriptableObjects.Remove(so);
                return;
            }
            obj.m_destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            GameObject go = c.m_gameObject;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (go != null && !go.IsAsset)
                {
                    Disable(mb);
                    if (mb.m_awoken)
                        MessageDispatcher.Call(mb, "OnDestroy");
                }
                CoroutineScheduler.StopAll(mb);
                InvokeScheduler.Cancel(mb, null);
                s_deadBehaviours++;
            }
            c.m_destroyed = true;
            if (go != null)
                go.m_components.Remove(c);
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, subtree);
            bool live = !go.IsAsset;
            if (live)
            {
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.m_destroyed)
                        {
                            Disable(mb);
                            CoroutineScheduler.StopAll(mb);
                        }
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.m_destroyed && mb.m_awoken)
                            MessageDispatcher.Call(mb, "OnDestroy");
                    }
                }
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null)
                parent.m_children.Remove(go.m_transform);
            go.m_transform.m_parent = null;
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        CoroutineScheduler.StopAll(mb);
                        InvokeScheduler.Cancel(mb, null);
                        s_deadBehaviours++;
                    }
                    c.m_destroyed = true;
                }
                g.m_destroyed = true;
                s_deadGameObjects++;
            }
        }

        private static void CollectSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                CollectSubtree(child.m_gameObject, result);
        }

        private static void Compact()
        {
            if (s_iterating > 0)
                return;
            if (s_deadGameObjects > 256)
            {
                s_gameObjects.RemoveAll(g => g.m_destroyed);
                s_deadGameObjects = 0;
            }
            if (s_deadBehaviours > 256)
            {
                s_behaviours.RemoveAll(b => b.m_destroyed);
                s_deadBehaviours = 0;
            }
        }

        // Destroys every root object whose scene handle matches (used when a scene unloads).
        internal static void DestroyScene(Predicate<int> sceneMatches)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (go.m_destroyed || go.m_transform.m_parent != null)
                    continue;
                if (sceneMatches(go.m_sceneHandle))
                    DestroyNow(go);
            }
            Compact();
        }

        // Destroys everything (Runtime.Reset).
        internal static void DestroyAll()
        {
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!go.m_destroyed && go.m_transform.m_parent == null)
                    {
                        try { DestroyNow(go); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
                foreach (ScriptableObject so in s_scriptableObjects.ToArray())
                {
                    try { DestroyNow(so); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            foreach (GameObject go in s_gameObjects)
            {
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
                go.m_destroyed = true;
            }
            foreach (ScriptableObject so in s_scriptableObjects)
                so.m_destroyed = true;
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_scriptableObjects.Clear();
            s_pending.Clear();
            s_deferDepth = 0;
            s_destroyQueue.Clear();
            s_timedDestroys.Clear();
            s_deadBehaviours = 0;
            s_deadGameObjects = 0;
            s_iterating = 0;
        }
    }
}
