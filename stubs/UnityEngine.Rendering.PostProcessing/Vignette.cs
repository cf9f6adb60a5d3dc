// Stand-in for the post-processing package's Vignette effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class Vignette : PostProcessEffectSettings
    {
        public VignetteModeParameter mode = new VignetteModeParameter { value = VignetteMode.Classic };

        public ColorParameter color = new ColorParameter { value = new Color(0f, 0f, 0f, 1f) };

        public Vector2Parameter center = new Vector2Parameter { value = new Vector2(0.5f, 0.5f) };

        [Range(0f, 1f)]
        public FloatParameter intensity = new FloatParameter { value = 0f };

        [Range(0.01f, 1f)]
        public FloatParameter smoothness = new FloatParameter { value = 0.2f };

        [Range(0f, 1f)]
        public FloatParameter roundness = new FloatParameter { value = 1f };

        public BoolParameter rounded = new BoolParameter { value = false };
    }
}
