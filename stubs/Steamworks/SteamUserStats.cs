// Stand-in for Steamworks.NET's SteamUserStats: achievements kept in memory, none unlocked until set.
using System.Collections.Generic;

namespace Steamworks
{
    public static partial class SteamUserStats
    {
        private static readonly HashSet<string> s_unlocked = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName))
                return false;

            lock (s_unlocked)
                s_unlocked.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            lock (s_unlocked)
                pbAchieved = pchName != null && s_unlocked.Contains(pchName);
            // Any non-empty name succeeds; Steam rejects names it doesn't define.
            return !string.IsNullOrEmpty(pchName);
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
