// Stand-in for UnityEngine's QualitySettings: keeps the values it is given (the engine is not here).
namespace UnityEngine
{
    public sealed partial class QualitySettings : Object
    {
        private QualitySettings()
        {
        }

        public static float shadowDistance { get; set; } = 150f;
        public static int shadowCascades { get; set; } = 4;
        public static float shadowCascade2Split { get; set; } = 1f / 3f;
        public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.0667f, 0.2f, 0.4667f);
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
    }
}
