// Stand-in for UnityEngine's DynamicGI: there is no global illumination here (the engine is not here).
namespace UnityEngine
{
    public sealed partial class DynamicGI
    {
        public static void UpdateEnvironment()
        {
        }
    }
}
