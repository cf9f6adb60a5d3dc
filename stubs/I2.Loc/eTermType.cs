// Stand-in for I2 Localization's eTermType (the package is not here).
namespace I2.Loc
{
    public enum eTermType
    {
        Text, Font, Texture, AudioClip, GameObject, Sprite, Material, Child, Mesh, TextMeshPFont, Object, Video
    }
}
