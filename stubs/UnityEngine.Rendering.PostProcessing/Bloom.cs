// Stand-in for the post-processing package's Bloom effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class Bloom : PostProcessEffectSettings
    {
        [Min(0f)]
        public FloatParameter intensity = new FloatParameter { value = 0f };

        [Min(0f)]
        public FloatParameter threshold = new FloatParameter { value = 1f };

        [Range(0f, 1f)]
        public FloatParameter softKnee = new FloatParameter { value = 0.5f };

        public FloatParameter clamp = new FloatParameter { value = 65472f };

        [Range(1f, 10f)]
        public FloatParameter diffusion = new FloatParameter { value = 7f };

        [Range(-1f, 1f)]
        public FloatParameter anamorphicRatio = new FloatParameter { value = 0f };

        public ColorParameter color = new ColorParameter { value = new Color(1f, 1f, 1f, 1f) };
    }
}
