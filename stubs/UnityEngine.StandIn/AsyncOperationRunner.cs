// Part of the engine stand-in: advances pending AsyncOperations (scene loads, resource requests) once per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class AsyncOperationRunner
    {
        private static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        private static readonly List<Action> s_nextFrameActions = new List<Action>();

        internal static void Add(AsyncOperation op)
        {
            s_operations.Add(op);
        }

        // Runs an action during the next frame (Addressables' deferred callbacks and the like).
        internal static void RunNextFrame(Action action)
        {
            s_nextFrameActions.Add(action);
        }

        internal static void RunDeferredActions()
        {
            if (s_nextFrameActions.Count == 0)
                return;
            Action[] actions = s_nextFrameActions.ToArray();
            s_nextFrameActions.Clear();
            foreach (Action a in actions)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Tick()
        {
            AsyncOperation[] snapshot = s_operations.ToArray();
            foreach (AsyncOperation op in snapshot)
            {
                if (op.m_isDone)
                    continue;
                try
                {
                    // Without a per-frame driver, an operation completes on its first tick, where
                    // Unity's would take as long as the real load.
                    if (op.m_onFrame != null)
                        op.m_onFrame(op);
                    else
                        op.Complete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    op.Complete();
                }
            }
            s_operations.RemoveAll(o => o.m_isDone);
        }

        internal static void Clear()
        {
            s_operations.Clear();
            s_nextFrameActions.Clear();
        }
    }
}
