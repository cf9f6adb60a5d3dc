/// <summary>
/// Serializable edit that holds a type, a Rect area, a color, and smoothness, metallic and emissive
/// floats.
/// </summary>
[System.Serializable]
public struct SampleEdit{
public SampleEditType type;
public UnityEngine.Rect area;
public UnityEngine.Color color;
public float smoothness;
public float metallic;
public float emissive;
}
