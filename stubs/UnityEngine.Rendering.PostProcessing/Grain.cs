// Stand-in for the post-processing package's Grain effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class Grain : PostProcessEffectSettings
    {
        public BoolParameter colored = new BoolParameter { value = true };

        [Range(0f, 1f)]
        public FloatParameter intensity = new FloatParameter { value = 0f };

        [Range(0.3f, 3f)]
        public FloatParameter size = new FloatParameter { value = 1f };

        [Range(0f, 1f)]
        public FloatParameter lumContrib = new FloatParameter { value = 0.8f };
    }
}
