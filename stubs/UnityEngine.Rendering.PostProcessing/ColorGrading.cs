// Stand-in for the post-processing package's ColorGrading effect settings (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed partial class ColorGrading : PostProcessEffectSettings
    {
        public GradingModeParameter gradingMode = new GradingModeParameter { value = GradingMode.HighDefinitionRange };

        [Range(-100f, 100f)]
        public FloatParameter temperature = new FloatParameter { value = 0f };

        [Range(-100f, 100f)]
        public FloatParameter tint = new FloatParameter { value = 0f };

        public ColorParameter colorFilter = new ColorParameter { value = new Color(1f, 1f, 1f, 1f) };

        [Range(-180f, 180f)]
        public FloatParameter hueShift = new FloatParameter { value = 0f };

        [Range(-100f, 100f)]
        public FloatParameter saturation = new FloatParameter { value = 0f };

        [Range(-100f, 100f)]
        public FloatParameter brightness = new FloatParameter { value = 0f };

        [Range(-100f, 100f)]
        public FloatParameter contrast = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerRedOutRedIn = new FloatParameter { value = 100f };

        [Range(-200f, 200f)]
        public FloatParameter mixerRedOutGreenIn = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerRedOutBlueIn = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerGreenOutRedIn = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerGreenOutGreenIn = new FloatParameter { value = 100f };

        [Range(-200f, 200f)]
        public FloatParameter mixerGreenOutBlueIn = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerBlueOutRedIn = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerBlueOutGreenIn = new FloatParameter { value = 0f };

        [Range(-200f, 200f)]
        public FloatParameter mixerBlueOutBlueIn = new FloatParameter { value = 100f };
    }
}
