// Stand-in for UnityEngine's Coroutine (the engine is not here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Coroutine : YieldInstruction
    {
        // State used by UnityEngine.StandIn.CoroutineScheduler.
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waitingFor;
        internal float m_waitUntil;
        internal int m_waitFrame;
        internal bool m_done;

        internal Coroutine()
        {
        }
    }
}
