// Stand-in for Steamworks.NET's CSteamID (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        /// <summary>The low 32 bits of the 64-bit id.</summary>
        public AccountID_t GetAccountID() => new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul));

        public override string ToString() => m_SteamID.ToString();

        public override bool Equals(object other) => other is CSteamID o && this == o;

        public override int GetHashCode() => m_SteamID.GetHashCode();

        public static bool operator ==(CSteamID x, CSteamID y) => x.m_SteamID == y.m_SteamID;

        public static bool operator !=(CSteamID x, CSteamID y) => !(x == y);

        public static explicit operator CSteamID(ulong value) => new CSteamID(value);

        public static explicit operator ulong(CSteamID that) => that.m_SteamID;

        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
    }
}
