// Stand-in for the post-processing package's enums (AmbientOcclusionMode, GradingMode, KernelSize, VignetteMode) (the package is not here).
namespace UnityEngine.Rendering.PostProcessing
{
    public enum AmbientOcclusionMode
    {
        ScalableAmbientObscurance = 0,
        MultiScaleVolumetricObscurance = 1
    }

    public enum GradingMode
    {
        LowDefinitionRange = 0,
        HighDefinitionRange = 1,
        External = 2
    }

    public enum KernelSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
        VeryLarge = 3
    }

    public enum VignetteMode
    {
        Classic = 0,
        Masked = 1
    }
}
