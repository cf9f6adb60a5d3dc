// Stand-in for Steamworks.NET's SteamUser (the Steam client is not here).
namespace Steamworks
{
    public static partial class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return LocalUser.SteamID;
        }

        public static bool BLoggedOn()
        {
            return true;
        }
    }
}
