// Part of the engine stand-in: runs MonoBehaviour coroutines across simulated frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class CoroutineScheduler
    {
        private enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            AsyncOperation
        }

        private sealed class State
        {
            public WaitKind kind;
            public bool registeredAtEndOfFrame;
        }

        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<Coroutine, State> s_states = new Dictionary<Coroutine, State>();
        private static bool s_inEndOfFrame;
        private static int s_fixedTick;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            c.m_methodName = methodName;
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            s_states[c] = new State();
            Advance(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine c)
        {
            int guard = 0;
            while (!c.m_done)
            {
                // Unity has no such limit: a coroutine that never yields hangs the frame there,
                // but here it is stopped and logged.
                if (guard++ > 100000)
                {
                    Debug.LogError("Coroutine did not yield after 100000 nested steps; stopping it.");
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_done)
                    return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                if (SetWait(c, top.Current))
                    return;
            }
        }

        // Records what the coroutine waits for; false when it should go on at once.
        private static bool SetWait(Coroutine c, object yielded)
        {
            State state = s_states[c];
            c.m_waitingFor = yielded;
            c.m_waitFrame = Time.s_frameCount;
            state.registeredAtEndOfFrame = s_inEndOfFrame;
            if (yielded == null)
            {
                state.kind = WaitKind.NextFrame;
                return true;
            }
            WaitForSeconds seconds = yielded as WaitForSeconds;
            if (seconds != null)
            {
                state.kind = WaitKind.Seconds;
                c.m_waitUntil = Time.s_time + seconds.m_Seconds;
                return true;
            }
            if (yielded is WaitForEndOfFrame)
            {
                state.kind = WaitKind.EndOfFrame;
                return true;
            }
            if (yielded is WaitForFixedUpdate)
            {
                state.kind = WaitKind.FixedUpdate;
                c.m_waitFrame = s_fixedTick;
                return true;
            }
            Coroutine other = yielded as Coroutine;
            if (other != null)
            {
                if (other.m_done)
                    return false;
                state.kind = WaitKind.Coroutine;
                return true;
            }
            if (yielded is AsyncOperation)
            {
                state.kind = WaitKind.AsyncOperation;
                return true;
            }
            IEnumerator nested = yielded as IEnumerator;
            if (nested != null)
            {
                c.m_stack.Push(nested);
                return false;
            }
            state.kind = WaitKind.NextFrame;
            return true;
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            c.m_waitingFor = null;
            c.m_stack.Clear();
        }

        private static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour owner = c.m_owner;
            return owner != null && owner.m_gameObject != null && owner.m_gameObject.activeInHierarchy;
        }

        private static void Resume(Func<Coroutine, State, bool> ready)
        {
            Coroutine[] snapshot = s_coroutines.ToArray();
            foreach (Coroutine c in snapshot)
            {
                if (c.m_done)
                    continue;
                if (!OwnerAlive(c))
                {
                    Finish(c);
                    continue;
                }
                State state = s_states[c];
                if (!ready(c, state))
                    continue;
                state.kind = WaitKind.None;
                c.m_waitingFor = null;
                Advance(c);
            }
            s_coroutines.RemoveAll(c =>
            {
                if (c.m_done)
                {
                    s_states.Remove(c);
                    return true;
                }
                return false;
            });
        }

        // After Update: null, WaitForSeconds, nested waits, Coroutine and AsyncOperation waits.
        internal static void ResumeUpdatePhase()
        {
            int frame = Time.s_frameCount;
            Resume((c, s) =>
            {
                switch (s.kind)
                {
                    case WaitKind.NextFrame:
                        return frame > c.m_waitFrame;
                    case WaitKind.Seconds:
                        return frame > c.m_waitFrame && Time.s_time >= c.m_waitUntil - 1e-5f;
                    case WaitKind.Coroutine:
                        return ((Coroutine)c.m_waitingFor).m_done;
                    case WaitKind.AsyncOperation:
                        return ((AsyncOperation)c.m_waitingFor).isDone && frame > c.m_waitFrame;
                    default:
                        return false;
                }
            });
        }

        internal static void ResumeFixedPhase()
        {
            s_fixedTick++;
            int tick = s_fixedTick;
            Resume((c, s) => s.kind == WaitKind.FixedUpdate && tick > c.m_waitFrame);
        }

        internal static void ResumeEndOfFramePhase()
        {
            int frame = Time.s_frameCount;
            s_inEndOfFrame = true;
            try
            {
                Resume((c, s) => s.kind == WaitKind.EndOfFrame
                    && (frame > c.m_waitFrame || (frame == c.m_waitFrame && !s.registeredAtEndOfFrame)));
            }
            finally
            {
                s_inEndOfFrame = false;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return;
            foreach (Coroutine c in s_coroutines)
            {
                if (!c.m_done && ReferenceEquals(c.m_owner, owner) && ReferenceEquals(c.m_routine, routine))
                    Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null)
                return;
            // The owner is not checked here, so any MonoBehaviour can stop the coroutine; Unity
            // stops only coroutines that the same MonoBehaviour started.
            Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (!c.m_done && ReferenceEquals(c.m_owner, owner) && c.m_methodName == methodName)
                    Finish(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (!c.m_done && ReferenceEquals(c.m_owner, owner))
                    Finish(c);
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_coroutines)
                Finish(c);
            s_coroutines.Clear();
            s_states.Clear();
            s_inEndOfFrame = false;
            s_fixedTick = 0;
        }
    }
}
