using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// A curve key as the native curve editor reads and writes it, laid out field by field.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct OrderedKeyframe
{
    public float time;
    public float value;
    public float inTangent;
    public float outTangent;
    public float inWeight;
    public float outWeight;
    public int tangentMode;
    public WeightedMode weightedMode;

    public OrderedKeyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
    {
        this.time = time;
        this.value = value;
        this.inTangent = inTangent;
        this.outTangent = outTangent;
        this.inWeight = inWeight;
        this.outWeight = outWeight;
        tangentMode = 0;
        weightedMode = WeightedMode.None;
    }
}
