using UnityEngine;

/// <summary>
/// A two-colour gradient over a UI graphic: vertex1 at the top, vertex2 at the bottom.
/// </summary>
public class UIGradient : MonoBehaviour
{
    public Color vertex1 = Color.white;
    public Color vertex2 = Color.white;

    /// <summary>The colour at a height from 0 (bottom) to 1 (top).</summary>
    public Color Evaluate(float height)
    {
        return Color.Lerp(vertex2, vertex1, height);
    }
}
