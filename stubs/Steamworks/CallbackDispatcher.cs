// Stand-in for Steamworks.NET's CallbackDispatcher: holds finished API calls and posted callbacks
// until the next SteamAPI.RunCallbacks() (the Steam client is not here).
using System;
using System.Collections.Generic;

namespace Steamworks
{
    internal static partial class CallbackDispatcher
    {
        private struct PendingCall
        {
            public SteamAPICall_t call;
            public object result;
            public Func<object> produce;
            public Action afterDispatch;
        }

        private static readonly object s_lock = new object();
        private static ulong s_nextCall = 1;
        private static readonly List<PendingCall> s_pendingCalls = new List<PendingCall>();
        private static readonly List<object> s_pendingCallbacks = new List<object>();
        private static readonly Dictionary<ulong, CallResult> s_callResults = new Dictionary<ulong, CallResult>();
        private static readonly List<Callback> s_callbacks = new List<Callback>();

        /// <summary>
        /// Starts an API call whose answer is already known; the answer reaches the CallResult set on
        /// the returned handle during the next RunCallbacks.
        /// </summary>
        internal static SteamAPICall_t Complete<T>(T result, Action afterDispatch = null) where T : struct
        {
            SteamAPICall_t call;
            lock (s_lock)
            {
                call = new SteamAPICall_t(s_nextCall++);
                s_pendingCalls.Add(new PendingCall { call = call, result = result, afterDispatch = afterDispatch });
            }
            SteamManager.EnsureRunning();
            return call;
        }

        /// <summary>
        /// Starts an API call whose work is done in the background: the answer is worked out when the
        /// next RunCallbacks delivers it.
        /// </summary>
        internal static SteamAPICall_t CompleteLater<T>(Func<T> produce, Action afterDispatch = null) where T : struct
        {
            SteamAPICall_t call;
            lock (s_lock)
            {
                call = new SteamAPICall_t(s_nextCall++);
                s_pendingCalls.Add(new PendingCall { call = call, produce = () => produce(), afterDispatch = afterDispatch });
            }
            SteamManager.EnsureRunning();
            return call;
        }

        /// <summary>Posts a broadcast callback to every registered Callback&lt;T&gt; on the next RunCallbacks.</summary>
        internal static void Post<T>(T callback) where T : struct
        {
            lock (s_lock)
                s_pendingCallbacks.Add(callback);
            SteamManager.EnsureRunning();
        }

        internal static void Register(SteamAPICall_t call, CallResult callResult)
        {
            lock (s_lock)
                s_callResults[call.m_SteamAPICall] = callResult;
        }

        internal static void Unregister(SteamAPICall_t call, CallResult callResult)
        {
            lock (s_lock)
            {
                if (s_callResults.TryGetValue(call.m_SteamAPICall, out CallResult current) && current == callResult)
                    s_callResults.Remove(call.m_SteamAPICall);
            }
        }

        internal static void Register(Callback callback)
        {
            lock (s_lock)
            {
                if (!s_callbacks.Contains(callback))
                    s_callbacks.Add(callback);
            }
        }

        internal static void Unregister(Callback callback)
        {
            lock (s_lock)
                s_callbacks.Remove(callback);
        }

        internal static void Clear()
        {
            lock (s_lock)
            {
                s_pendingCalls.Clear();
                s_pendingCallbacks.Clear();
                s_callResults.Clear();
                s_callbacks.Clear();
            }
        }

        /// <summary>
        /// Delivers what was pending when the call began; anything started from inside a handler
        /// waits for the next RunCallbacks.
        /// </summary>
        internal static void RunFrame()
        {
            PendingCall[] calls;
            object[] posted;
            lock (s_lock)
            {
                calls = s_pendingCalls.ToArray();
                s_pendingCalls.Clear();
                posted = s_pendingCallbacks.ToArray();
                s_pendingCallbacks.Clear();
            }

            foreach (PendingCall pending in calls)
            {
                CallResult target;
                lock (s_lock)
                {
                    if (s_callResults.TryGetValue(pending.call.m_SteamAPICall, out target))
                        s_callResults.Remove(pending.call.m_SteamAPICall);
                }

                try
                {
                    object result = pending.produce != null ? pending.produce() : pending.result;
                    target?.Dispatch(pending.call, result);
                }
                finally
                {
                    pending.afterDispatch?.Invoke();
                }
            }

            foreach (object callback in posted)
            {
                Callback[] listeners;
                lock (s_lock)
                    listeners = s_callbacks.ToArray();

                foreach (Callback listener in listeners)
                {
                    if (listener.CallbackType == callback.GetType())
                        listener.Dispatch(callback);
                }
            }
        }
    }
}
