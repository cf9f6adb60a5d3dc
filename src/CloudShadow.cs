using UnityEngine;

/// <summary>
/// Add-on of a directional light that casts moving cloud shadows from a noise texture. Drawing is
/// the engine's part; the component keeps the settings it is given.
/// </summary>
public class CloudShadow : MonoBehaviour
{
	public Texture2D noiseTex;
	public float cloudSpeed1;
	public float cloudSpeed2;
	public float cloudStrength;
	public float cloudIntensity;
	public float cloudScale;
}
