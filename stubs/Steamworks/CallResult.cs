// Stand-in for Steamworks.NET's CallResult and CallResult<T> (the Steam client is not here).
using System;

namespace Steamworks
{
    public abstract partial class CallResult
    {
        internal abstract void Dispatch(SteamAPICall_t call, object result);
    }

    public sealed partial class CallResult<T> : CallResult, IDisposable where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        public SteamAPICall_t Handle => m_hAPICall;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
        }

        /// <summary>Waits for the given call; a previous call still pending is forgotten.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
                m_Func = func;

            if (m_Func == null)
                throw new Exception("CallResult function was null, you must either set it in the CallResult Constructor or via Set()");

            if (m_hAPICall != SteamAPICall_t.Invalid)
                CallbackDispatcher.Unregister(m_hAPICall, this);

            m_hAPICall = hAPICall;

            if (hAPICall != SteamAPICall_t.Invalid)
                CallbackDispatcher.Register(hAPICall, this);
        }

        public bool IsActive()
        {
            return m_hAPICall != SteamAPICall_t.Invalid;
        }

        public void Cancel()
        {
            if (IsActive())
            {
                CallbackDispatcher.Unregister(m_hAPICall, this);
                m_hAPICall = SteamAPICall_t.Invalid;
            }
        }

        public void Dispose()
        {
            Cancel();
        }

        internal override void Dispatch(SteamAPICall_t call, object result)
        {
            if (call != m_hAPICall)
                return;

            m_hAPICall = SteamAPICall_t.Invalid;
            if (result is T answer)
                m_Func?.Invoke(answer, false);
        }
    }
}
