// Stand-in for UnityEngine's YieldInstruction (the engine is not here).
namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }
}
