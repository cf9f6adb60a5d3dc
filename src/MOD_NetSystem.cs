/*
 * Passes the network system's server flag through for mod code to query.
 */
using WELLAVIO.Net;

[ModAPI]
public static class MOD_NetSystem
{
    [ModAPI]
    public static bool IsServer => NetSystem.IsServer;
}
