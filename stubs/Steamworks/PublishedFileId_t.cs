// Stand-in for Steamworks.NET's PublishedFileId_t handle (the Steam client is not here).
using System;

namespace Steamworks
{
    [Serializable]
    public partial struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        /// <summary>
        /// Steam's invalid PublishedFileId_t is 0; this stub uses all ones.
        /// </summary>
        public static readonly PublishedFileId_t Invalid = new PublishedFileId_t(0xffffffffffffffff);

        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }

        public override string ToString() => m_PublishedFileId.ToString();

        public override bool Equals(object other) => other is PublishedFileId_t o && this == o;

        public override int GetHashCode() => m_PublishedFileId.GetHashCode();

        public static bool operator ==(PublishedFileId_t x, PublishedFileId_t y) => x.m_PublishedFileId == y.m_PublishedFileId;

        public static bool operator !=(PublishedFileId_t x, PublishedFileId_t y) => !(x == y);

        public static explicit operator PublishedFileId_t(ulong value) => new PublishedFileId_t(value);

        public static explicit operator ulong(PublishedFileId_t that) => that.m_PublishedFileId;

        public bool Equals(PublishedFileId_t other) => m_PublishedFileId == other.m_PublishedFileId;
    }
}
