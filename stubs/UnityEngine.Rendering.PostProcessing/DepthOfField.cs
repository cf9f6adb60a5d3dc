// Stand-in for the post-processing package's DepthOfField effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class DepthOfField : PostProcessEffectSettings
    {
        [Min(0.1f)]
        public FloatParameter focusDistance = new FloatParameter { value = 10f };

        [Range(0.05f, 32f)]
        public FloatParameter aperture = new FloatParameter { value = 5.6f };

        [Range(1f, 300f)]
        public FloatParameter focalLength = new FloatParameter { value = 50f };

        public KernelSizeParameter kernelSize = new KernelSizeParameter { value = KernelSize.Medium };
    }
}
