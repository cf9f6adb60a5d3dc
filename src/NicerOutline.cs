using UnityEngine;

/// <summary>
/// Outline effect of a UI text, drawn with more samples than the engine's own outline. Drawing is
/// the engine's part; the component keeps the colour and distance it is given.
/// </summary>
public class NicerOutline : MonoBehaviour
{
	public Color effectColor = new Color(0f, 0f, 0f, 0.5f);

	public Vector2 effectDistance = new Vector2(1f, -1f);
}
