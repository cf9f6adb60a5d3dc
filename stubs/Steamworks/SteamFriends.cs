// Stand-in for Steamworks.NET's SteamFriends: the local user only, no friends, no overlay.
namespace Steamworks
{
    public static partial class SteamFriends
    {
        public static string GetPersonaName()
        {
            return LocalUser.PersonaName;
        }

        /// <summary>Steam answers "[unknown]" for users it holds no persona for.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend == LocalUser.SteamID ? LocalUser.PersonaName : "[unknown]";
        }

        /// <summary>There is no overlay to open; the request is dropped.</summary>
        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default)
        {
        }
    }
}
