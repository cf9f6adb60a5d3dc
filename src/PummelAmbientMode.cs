/// <summary>
/// The source of a mod's ambient light.
/// </summary>
public enum PummelAmbientMode
{
    Skybox = 0,
    Gradient = 1,
    Color = 2,
    Spherical = 3,
}
