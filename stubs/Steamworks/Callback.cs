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

        private DispatchDelegate m_Func;
        private bool m_bIsRegistered;

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        public Callback(DispatchDelegate func)
        {
            Register(func);
        }

        public void Register(DispatchDelegate func)
        {
            if (func == null)
                throw new Exception("Callback function must not be null.");

            m_Func = func;
            if (!m_bIsRegistered)
            {
                CallbackDispatcher.Register(this);
                m_bIsRegistered = true;
            }
        }

        public void Unregister()
        {
            if (m_bIsRegistered)
            {
                CallbackDispatcher.Unregister(this);
                m_bIsRegistered = false;
            }
        }

        public void Dispose()
        {
            Unregister();
        }

        internal override Type CallbackType => typeof(T);

        internal override void Dispatch(object param)
        {
            if (param is T value)
                m_Func?.Invoke(value);
        }
    }
}
