// Stand-in for the Steam client's signed-in user: a fixed local account named after the machine user.
using System;

namespace Steamworks
{
    internal static partial class LocalUser
    {
        /// <summary>Individual account 1 in the public universe.</summary>
        internal static readonly CSteamID SteamID = new CSteamID(76561197960265729ul);

        /// <summary>The app id the stand-in client runs the game as (the game's store page id).</summary>
        internal static readonly AppId_t AppID = new AppId_t(880940u);

        internal static string PersonaName
        {
            get
            {
                string name = null;
                try
                {
                    name = Environment.UserName;
                }
                catch (Exception)
                {
                }
                return string.IsNullOrWhiteSpace(name) ? "Player" : name;
            }
        }
    }
}
