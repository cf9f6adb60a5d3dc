using System;
using UnityEngine;

/// <summary>
/// How one kind of floating world text looks and moves: its colour, size, shadow and outline, how
/// high it is drawn above its point, and the curves of its alpha, rise and scale over its life
/// (time 0 to 1).
/// </summary>
[Serializable]
public class WorldTextData
{
    public Color text_color = Color.white;
    public float font_size = 36f;
    public bool shadow;
    public Color shadow_color = Color.black;
    public bool outline;
    public Color outline_color = Color.black;
    public float outlineEffectDistance = 0.2f;
    /// <summary>World units the rise curve is multiplied by.</summary>
    public float text_height = 1f;
    public AnimationCurve alpha = AnimationCurve.Linear(0f, 1f, 1f, 0f);
    public AnimationCurve height = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve scale = AnimationCurve.Linear(0f, 1f, 1f, 1f);
}
