// Stand-in for Steamworks.NET's AccountID_t handle (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct AccountID_t : IEquatable<AccountID_t>
    {
        public uint m_AccountID;

        public AccountID_t(uint value)
        {
            m_AccountID = value;
        }

        public override string ToString() => m_AccountID.ToString();

        public override bool Equals(object other) => other is AccountID_t o && this == o;

        public override int GetHashCode() => m_AccountID.GetHashCode();

        public static bool operator ==(AccountID_t x, AccountID_t y) => x.m_AccountID == y.m_AccountID;

        public static bool operator !=(AccountID_t x, AccountID_t y) => !(x == y);

        public static explicit operator AccountID_t(uint value) => new AccountID_t(value);

        public static explicit operator uint(AccountID_t that) => that.m_AccountID;

        public bool Equals(AccountID_t other) => m_AccountID == other.m_AccountID;
    }
}
