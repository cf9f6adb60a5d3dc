// Stand-in for UnityEngine.Events' UnityEventBase (the engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // Holds the listeners added at run time; the generic events call them in the order added.
    [Serializable]
    public abstract partial class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call != null)
                m_Calls.RemoveAll(c => c.Equals(call));
        }

        // A copy, so that a listener may add or remove listeners while the event is invoked.
        protected Delegate[] GetCalls()
        {
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
