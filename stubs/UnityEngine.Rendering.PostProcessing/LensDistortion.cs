// Stand-in for the post-processing package's LensDistortion effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class LensDistortion : PostProcessEffectSettings
    {
        [Range(-100f, 100f)]
        public FloatParameter intensity = new FloatParameter { value = 0f };

        [Range(0f, 1f)]
        public FloatParameter intensityX = new FloatParameter { value = 1f };

        [Range(0f, 1f)]
        public FloatParameter intensityY = new FloatParameter { value = 1f };

        [Range(-1f, 1f)]
        public FloatParameter centerX = new FloatParameter { value = 0f };

        [Range(-1f, 1f)]
        public FloatParameter centerY = new FloatParameter { value = 0f };

        [Range(0.01f, 5f)]
        public FloatParameter scale = new FloatParameter { value = 1f };
    }
}
