// Stand-in for Steamworks.NET's EItemPreviewType enum (the Steam client is not here).
namespace Steamworks
{
    public enum EItemPreviewType
    {
        k_EItemPreviewType_Image = 0,
        k_EItemPreviewType_YouTubeVideo = 1,
        k_EItemPreviewType_Sketchfab = 2,
        k_EItemPreviewType_EnvironmentMap_HorizontalCross = 3,
        k_EItemPreviewType_EnvironmentMap_LatLong = 4,
        k_EItemPreviewType_ReservedMax = 255,
    }
}
