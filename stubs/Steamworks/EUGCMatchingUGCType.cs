// Stand-in for Steamworks.NET's EUGCMatchingUGCType enum (the Steam client is not here).
namespace Steamworks
{
    public enum EUGCMatchingUGCType
    {
        k_EUGCMatchingUGCType_Items = 0,
        k_EUGCMatchingUGCType_Items_Mtx = 1,
        k_EUGCMatchingUGCType_Items_ReadyToUse = 2,
        k_EUGCMatchingUGCType_UsableInGame = 10,
        k_EUGCMatchingUGCType_All = ~0,
    }
}
