using UnityEngine;

/// <summary>
/// Marks a renderer of a selected object to be drawn with an outline in the editor's scene view.
/// </summary>
public class OutlineSource : MonoBehaviour
{
    public Color outlineColor;
}
