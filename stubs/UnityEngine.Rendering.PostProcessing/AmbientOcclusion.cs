// Stand-in for the post-processing package's AmbientOcclusion effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class AmbientOcclusion : PostProcessEffectSettings
    {
        public AmbientOcclusionModeParameter mode = new AmbientOcclusionModeParameter { value = AmbientOcclusionMode.MultiScaleVolumetricObscurance };

        [Range(0f, 4f)]
        public FloatParameter intensity = new FloatParameter { value = 0f };

        public ColorParameter color = new ColorParameter { value = new Color(0f, 0f, 0f, 1f) };

        public BoolParameter ambientOnly = new BoolParameter { value = true };

        [Range(1f, 10f)]
        public FloatParameter thicknessModifier = new FloatParameter { value = 1f };

        [Range(0.0001f, 3f)]
        public FloatParameter radius = new FloatParameter { value = 0.25f };
    }
}
