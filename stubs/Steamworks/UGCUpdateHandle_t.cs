// Stand-in for Steamworks.NET's UGCUpdateHandle_t handle (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct UGCUpdateHandle_t : IEquatable<UGCUpdateHandle_t>
    {
        public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(0xffffffffffffffff);

        public ulong m_UGCUpdateHandle;

        public UGCUpdateHandle_t(ulong value)
        {
            m_UGCUpdateHandle = value;
        }

        public override string ToString() => m_UGCUpdateHandle.ToString();

        public override bool Equals(object other) => other is UGCUpdateHandle_t o && this == o;

        public override int GetHashCode() => m_UGCUpdateHandle.GetHashCode();

        public static bool operator ==(UGCUpdateHandle_t x, UGCUpdateHandle_t y) => x.m_UGCUpdateHandle == y.m_UGCUpdateHandle;

        public static bool operator !=(UGCUpdateHandle_t x, UGCUpdateHandle_t y) => !(x == y);

        public static explicit operator UGCUpdateHandle_t(ulong value) => new UGCUpdateHandle_t(value);

        public static explicit operator ulong(UGCUpdateHandle_t that) => that.m_UGCUpdateHandle;

        public bool Equals(UGCUpdateHandle_t other) => m_UGCUpdateHandle == other.m_UGCUpdateHandle;
    }
}
