// Part of the stand-in for the Addressables package: the operation behind AsyncOperationHandle (the package is not here).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class ResourceOperation
    {
        internal object m_result;
        internal AsyncOperationStatus m_status = AsyncOperationStatus.None;
        internal Exception m_exception;
        internal bool m_isDone;
        internal int m_version;
        internal string m_debugName;
        internal Func<float> m_percent;
        // Drives a not yet finished operation to its end (WaitForCompletion).
        internal Action m_forceComplete;
        // Runs when the operation is released (destroys an instantiated object, for one).
        internal Action m_onRelease;
        private readonly List<KeyValuePair<Delegate, Action>> m_completed = new List<KeyValuePair<Delegate, Action>>();

        internal ResourceOperation(string debugName)
        {
            m_debugName = debugName;
        }

        internal float PercentComplete
        {
            get
            {
                if (m_isDone)
                    return 1f;
                return m_percent != null ? Math.Max(0f, Math.Min(1f, m_percent())) : 0f;
            }
        }

        internal void Succeed(object result)
        {
            Finish(result, AsyncOperationStatus.Succeeded, null);
        }

        internal void Fail(Exception exception)
        {
            Finish(null, AsyncOperationStatus.Failed, exception);
        }

        private void Finish(object result, AsyncOperationStatus status, Exception exception)
        {
            if (m_isDone)
                return;
            m_result = result;
            m_status = status;
            m_exception = exception;
            m_isDone = true;
            if (exception != null)
                Debug.LogException(exception);
            KeyValuePair<Delegate, Action>[] handlers = m_completed.ToArray();
            m_completed.Clear();
            foreach (KeyValuePair<Delegate, Action> h in handlers)
            {
                try { h.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // A handler added after completion runs during the next frame, as the package does.
        internal void AddCompleted(Delegate key, Action invoke)
        {
            if (key == null)
                return;
            if (m_isDone)
            {
                int version = m_version;
                AsyncOperationRunner.RunNextFrame(() =>
                {
                    if (version == m_version)
                        invoke();
                });
                return;
            }
            m_completed.Add(new KeyValuePair<Delegate, Action>(key, invoke));
        }

        internal void RemoveCompleted(Delegate key)
        {
            if (key == null)
                return;
            for (int i = m_completed.Count - 1; i >= 0; i--)
            {
                if (m_completed[i].Key.Equals(key))
                {
                    m_completed.RemoveAt(i);
                    return;
                }
            }
        }

        internal void WaitForCompletion()
        {
            if (!m_isDone && m_forceComplete != null)
                m_forceComplete();
        }

        internal void Release()
        {
            m_version++;
            Action onRelease = m_onRelease;
            m_onRelease = null;
            if (onRelease != null)
            {
                try { onRelease(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            m_completed.Clear();
        }
    }
}
