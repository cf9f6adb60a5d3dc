// Stand-in for the post-processing package's ParameterOverride and its parameter types (FloatParameter, BoolParameter, ColorParameter, Vector2Parameter and the enum parameters) (the package is not here).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public abstract partial class ParameterOverride
    {
        public bool overrideState;
    }

    [Serializable]
    public partial class ParameterOverride<T> : ParameterOverride
    {
        public T value;

        public ParameterOverride()
            : this(default(T), false)
        {
        }

        public ParameterOverride(T value)
            : this(value, false)
        {
        }

        public ParameterOverride(T value, bool overrideState)
        {
            this.value = value;
            this.overrideState = overrideState;
        }

        public static implicit operator T(ParameterOverride<T> prop)
        {
            return prop.value;
        }
    }

    [Serializable]
    public sealed partial class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public sealed partial class BoolParameter : ParameterOverride<bool>
    {
    }

    [Serializable]
    public sealed partial class ColorParameter : ParameterOverride<Color>
    {
    }

    [Serializable]
    public sealed partial class Vector2Parameter : ParameterOverride<Vector2>
    {
    }

    [Serializable]
    public sealed partial class AmbientOcclusionModeParameter : ParameterOverride<AmbientOcclusionMode>
    {
    }

    [Serializable]
    public sealed partial class GradingModeParameter : ParameterOverride<GradingMode>
    {
    }

    [Serializable]
    public sealed partial class KernelSizeParameter : ParameterOverride<KernelSize>
    {
    }

    [Serializable]
    public sealed partial class VignetteModeParameter : ParameterOverride<VignetteMode>
    {
    }
}
