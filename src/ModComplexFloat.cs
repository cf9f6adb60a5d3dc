using System;
using UnityEngine;

/// <summary>
/// A float set in the editor either as a constant (kept in min) or as a range that a random value
/// is drawn from, clamped to [minClamp, maxClamp].
/// </summary>
[Serializable]
public class ModComplexFloat
{
    public ComplexValueType valueType = ComplexValueType.Constant;
    public float min;
    public float max;
    public float minClamp = 0f;
    public float maxClamp = float.MaxValue;

    /// <summary>
    /// A null random draws from the engine's random generator.
    /// </summary>
    public float GetValue(System.Random random)
    {
        if (valueType == ComplexValueType.Constant)
        {
            return min;
        }
        float t = random == null ? UnityEngine.Random.value : (float)random.NextDouble();
        return Mathf.Lerp(min, max, t);
    }

    public void ClampMin()
    {
        min = Mathf.Clamp(min, minClamp, maxClamp);
    }

    public void ClampMinRandom()
    {
        min = Mathf.Clamp(min, minClamp, maxClamp);
    }

    public void ClampMaxRandom()
    {
        max = Mathf.Clamp(max, min, maxClamp);
    }
}
