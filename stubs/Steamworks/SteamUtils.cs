// Stand-in for Steamworks.NET's SteamUtils (the Steam client is not here).
namespace Steamworks
{
    public static partial class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return LocalUser.AppID;
        }
    }
}
