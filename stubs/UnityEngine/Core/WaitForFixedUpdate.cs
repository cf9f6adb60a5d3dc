// Stand-in for UnityEngine's WaitForFixedUpdate (the engine is not here).
namespace UnityEngine
{
    public sealed partial class WaitForFixedUpdate : YieldInstruction
    {
        public WaitForFixedUpdate()
        {
        }
    }
}
