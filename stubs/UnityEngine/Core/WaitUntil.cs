// Stand-in for UnityEngine's WaitUntil (the engine is not here).
using System;

namespace UnityEngine
{
    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> done;

        public WaitUntil(Func<bool> predicate)
        {
            done = predicate;
        }

        // Waits for the condition to come true.
        public override bool keepWaiting { get { return done() == false; } }
    }
}
