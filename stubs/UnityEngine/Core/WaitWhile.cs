// Stand-in for UnityEngine's WaitWhile (the engine is not here).
using System;

namespace UnityEngine
{
    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> holding;

        public WaitWhile(Func<bool> predicate)
        {
            holding = predicate;
        }

        // Waits as long as the condition stays true.
        public override bool keepWaiting { get { return holding(); } }
    }
}
