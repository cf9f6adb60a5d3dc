// Stand-in for UnityEngine's Space (the engine is not here).
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
