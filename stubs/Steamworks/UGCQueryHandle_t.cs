// Stand-in for Steamworks.NET's UGCQueryHandle_t handle (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct UGCQueryHandle_t : IEquatable<UGCQueryHandle_t>
    {
        public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(0xffffffffffffffff);

        public ulong m_UGCQueryHandle;

        public UGCQueryHandle_t(ulong value)
        {
            m_UGCQueryHandle = value;
        }

        public override string ToString() => m_UGCQueryHandle.ToString();

        public override bool Equals(object other) => other is UGCQueryHandle_t o && this == o;

        public override int GetHashCode() => m_UGCQueryHandle.GetHashCode();

        public static bool operator ==(UGCQueryHandle_t x, UGCQueryHandle_t y) => x.m_UGCQueryHandle == y.m_UGCQueryHandle;

        public static bool operator !=(UGCQueryHandle_t x, UGCQueryHandle_t y) => !(x == y);

        public static explicit operator UGCQueryHandle_t(ulong value) => new UGCQueryHandle_t(value);

        public static explicit operator ulong(UGCQueryHandle_t that) => that.m_UGCQueryHandle;

        public bool Equals(UGCQueryHandle_t other) => m_UGCQueryHandle == other.m_UGCQueryHandle;
    }
}
