// Stand-in for UnityEngine's SendMessageOptions (the engine is not here).
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
