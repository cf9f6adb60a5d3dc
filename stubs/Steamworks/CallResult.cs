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

        private APIDispatchDelegate handler;
        private SteamAPICall_t awaited = SteamAPICall_t.Invalid;

        public SteamAPICall_t Handle => awaited;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            handler = func;
        }

        /// <summary>Waits for the given call; a previous call still pending is forgotten.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            handler = func ?? handler ?? throw new Exception("This CallResult has nothing to call back: pass a handler to Create or to Set.");
            Cancel();
            awaited = hAPICall;
            if (IsActive())
                CallbackDispatcher.Register(awaited, this);
        }

        public bool IsActive() => !awaited.Equals(SteamAPICall_t.Invalid);

        public void Cancel()
        {
            CallbackDispatcher.Unregister(awaited, this);
            awaited = SteamAPICall_t.Invalid;
        }

        public void Dispose()
        {
            Cancel();
        }

        internal override void Dispatch(SteamAPICall_t call, object result)
        {
            if (!call.Equals(awaited))
                return;

            awaited = SteamAPICall_t.Invalid;
            // Here bIOFailure is always false, and a result of another type is dropped;
            // Steamworks.NET passes on the failure flag from Steam.
            if (result is T answer)
                handler?.Invoke(answer, false);
        }
    }
}
