// Part of the engine stand-in: finds and calls the engine's messages (Awake, Update, SendMessage targets …) by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class MessageDispatcher
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly object s_lock = new object();

        // Finds an instance method by name with the given number of parameters on the type or its bases (any access).
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            lock (s_lock)
            {
                MethodInfo cached;
                if (s_cache.TryGetValue(key, out cached))
                    return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                        break;
                }
                s_cache[key] = found;
                return found;
            }
        }

        // Calls a method, logging (not throwing) what it throws, as the engine does.
        internal static object InvokeMethod(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Calls the parameterless message on the behaviour if it declares one; returns what it returned.
        internal static object Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo m = FindMethod(behaviour.GetType(), name, 0);
            if (m == null)
                return null;
            return InvokeMethod(m, behaviour, null);
        }

        internal static object Call(ScriptableObject so, string name)
        {
            MethodInfo m = FindMethod(so.GetType(), name, 0);
            if (m == null)
                return null;
            return InvokeMethod(m, so, null);
        }

        internal static bool Has(Type type, string name)
        {
            return FindMethod(type, name, 0) != null;
        }

        // SendMessage: calls the method on every MonoBehaviour of the object; true if any had it.
        internal static bool Send(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed)
                    continue;
                MethodInfo m = null;
                object[] args = null;
                if (value != null)
                {
                    m = FindMethod(mb.GetType(), methodName, 1);
                    if (m != null)
                    {
                        Type p = m.GetParameters()[0].ParameterType;
                        if (!p.IsInstanceOfType(value))
                            m = null;
                        else
                            args = new object[] { value };
                    }
                    if (m == null)
                        m = FindMethod(mb.GetType(), methodName, 0);
                }
                else
                {
                    m = FindMethod(mb.GetType(), methodName, 0);
                    if (m == null)
                    {
                        m = FindMethod(mb.GetType(), methodName, 1);
                        if (m != null)
                        {
                            Type p = m.GetParameters()[0].ParameterType;
                            args = new object[] { p.IsValueType ? Activator.CreateInstance(p) : null };
                        }
                    }
                }
                if (m == null)
                    continue;
                received = true;
                object result = InvokeMethod(m, mb, args);
                if (result is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
                    CoroutineScheduler.Start(mb, routine, methodName);
            }
            return received;
        }

        // Calls a parameterless message on the MonoBehaviours of the object and its descendants.
        internal static void SendToSubtree(GameObject go, string methodName, bool recurse = true)
        {
            if (go == null || go.m_destroyed || !go.activeInHierarchy || go.IsAsset)
                return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed || !mb.m_awoken)
                    continue;
                if (Has(mb.GetType(), methodName))
                    Call(mb, methodName);
            }
            if (!recurse)
                return;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                SendToSubtree(child.m_gameObject, methodName, true);
        }
    }
}
