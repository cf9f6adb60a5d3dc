/// <summary>
/// The Standard shader's rendering modes, in the order of the value stored in its _Mode property.
/// </summary>
public enum MaterialRenderingMode
{
    Opaque = 0,
    Cutout = 1,
    Fade = 2,
    Transparent = 3
}
