// Part of the engine stand-in: MonoBehaviour.Invoke / InvokeRepeating on simulated time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class InvokeScheduler
    {
        private sealed class Entry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeatRate;
            public bool cancelled;
        }

        private static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Add(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            // A rate that is too small is logged and dropped here, where Unity throws a
            // UnityException.
            if (repeatRate == 0f || (repeatRate > 0f && repeatRate <= 0.00001f))
            {
                Debug.LogError("InvokeRepeating needs a repeat rate above 0.00001 seconds; got " + repeatRate + ".");
                return;
            }
            s_entries.Add(new Entry { target = target, method = methodName, due = Time.s_time + time, repeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour target, string methodName)
        {
            foreach (Entry e in s_entries)
            {
                if (ReferenceEquals(e.target, target) && (methodName == null || e.method == methodName))
                    e.cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            foreach (Entry e in s_entries)
            {
                if (!e.cancelled && ReferenceEquals(e.target, target) && (methodName == null || e.method == methodName))
                    return true;
            }
            return false;
        }

        internal static void Run()
        {
            Entry[] snapshot = s_entries.ToArray();
            foreach (Entry e in snapshot)
            {
                if (e.cancelled)
                    continue;
                if (e.target == null)
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.s_time + 1e-5f < e.due)
                    continue;
                GameObject go = e.target.m_gameObject;
                if (go == null || !go.activeInHierarchy)
                {
                    if (e.repeatRate < 0f)
                        continue;
                    e.due += e.repeatRate;
                    continue;
                }
                if (e.repeatRate < 0f)
                    e.cancelled = true;
                else
                    e.due += e.repeatRate;
                MethodInfo m = MessageDispatcher.FindMethod(e.target.GetType(), e.method, 0);
                if (m == null)
                {
                    Debug.LogError(e.target.GetType().Name + " has no method " + e.method + " to invoke.");
                    continue;
                }
                MessageDispatcher.InvokeMethod(m, e.target, null);
            }
            s_entries.RemoveAll(x => x.cancelled);
        }

        internal static void Clear()
        {
            s_entries.Clear();
        }
    }
}
