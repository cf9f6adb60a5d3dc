// Stand-in for the post-processing package's ChromaticAberration effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class ChromaticAberration : PostProcessEffectSettings
    {
        [Range(0f, 1f)]
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }
}
