// Stand-in for UnityEngine's GradientMode (the engine is not here).
namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
        PerceptualBlend = 2
    }
}
