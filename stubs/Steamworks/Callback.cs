// Stand-in for Steamworks.NET's Callback and Callback<T> (the Steam client is not here).
using System;

namespace Steamworks
{
    public abstract partial class Callback
    {
        internal abstract Type CallbackType { get; }

        internal abstract void Dispatch(object param);
    }

    public sealed partial class Callback<T> : Callback, IDisposable where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate listener;
        private bool listening;

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        /// <summary>
        /// Takes no game-server flag, unlike Steamworks.NET's Callback&lt;T&gt;, whose constructor
        /// accepts one.
        /// </summary>
        public Callback(DispatchDelegate func)
        {
            Register(func);
        }

        public void Register(DispatchDelegate func)
        {
            listener = func ?? throw new Exception("A Callback needs a method to call; none was given.");
            if (!listening)
                CallbackDispatcher.Register(this);
            listening = true;
        }

        public void Unregister()
        {
            if (listening)
                CallbackDispatcher.Unregister(this);
            listening = false;
        }

        public void Dispose()
        {
            Unregister();
        }

        internal override Type CallbackType => typeof(T);

        internal override void Dispatch(object param)
        {
            if (param is T value)
                listener?.Invoke(value);
        }
    }
}
