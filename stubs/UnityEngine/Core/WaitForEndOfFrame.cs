// Stand-in for UnityEngine's WaitForEndOfFrame (the engine is not here).
namespace UnityEngine
{
    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame()
        {
        }
    }
}
