// Stand-in for UnityEngine.Assertions' Assert (the engine is not here). src only imports the
// namespace; no assertion method is called.
namespace UnityEngine.Assertions
{
    public static partial class Assert
    {
    }
}
