// Stand-in for Steamworks.NET's PersonaStateChange_t, the callback posted when a user's persona changes (the Steam client is not here).
namespace Steamworks
{
    public partial struct PersonaStateChange_t
    {
        public ulong m_ulSteamID;
    }
}
