// Stand-in for Steamworks.NET's EWorkshopFileType enum (the Steam client is not here).
namespace Steamworks
{
    public enum EWorkshopFileType
    {
        k_EWorkshopFileTypeFirst = 0,
        k_EWorkshopFileTypeCommunity = 0,
        k_EWorkshopFileTypeMicrotransaction = 1,
    }
}
