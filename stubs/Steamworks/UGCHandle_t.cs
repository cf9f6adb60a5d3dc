// Stand-in for Steamworks.NET's UGCHandle_t handle (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct UGCHandle_t : IEquatable<UGCHandle_t>
    {
        public static readonly UGCHandle_t Invalid = new UGCHandle_t(0xffffffffffffffff);

        public ulong m_UGCHandle;

        public UGCHandle_t(ulong value)
        {
            m_UGCHandle = value;
        }

        public override string ToString() => m_UGCHandle.ToString();

        public override bool Equals(object other) => other is UGCHandle_t o && this == o;

        public override int GetHashCode() => m_UGCHandle.GetHashCode();

        public static bool operator ==(UGCHandle_t x, UGCHandle_t y) => x.m_UGCHandle == y.m_UGCHandle;

        public static bool operator !=(UGCHandle_t x, UGCHandle_t y) => !(x == y);

        public static explicit operator UGCHandle_t(ulong value) => new UGCHandle_t(value);

        public static explicit operator ulong(UGCHandle_t that) => that.m_UGCHandle;

        public bool Equals(UGCHandle_t other) => m_UGCHandle == other.m_UGCHandle;
    }
}
