// Stand-in for Steamworks.NET's SteamAPICall_t handle (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0x0);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public override string ToString() => m_SteamAPICall.ToString();

        public override bool Equals(object other) => other is SteamAPICall_t o && this == o;

        public override int GetHashCode() => m_SteamAPICall.GetHashCode();

        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) => x.m_SteamAPICall == y.m_SteamAPICall;

        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) => !(x == y);

        public static explicit operator SteamAPICall_t(ulong value) => new SteamAPICall_t(value);

        public static explicit operator ulong(SteamAPICall_t that) => that.m_SteamAPICall;

        public bool Equals(SteamAPICall_t other) => m_SteamAPICall == other.m_SteamAPICall;
    }
}
