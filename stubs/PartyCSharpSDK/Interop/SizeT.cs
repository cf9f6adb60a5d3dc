// Stand-in for the PlayFab Party library's SizeT, a native size_t value.
using System;

namespace PartyCSharpSDK.Interop
{
    public partial struct SizeT
    {
        private readonly UIntPtr m_value;

        public SizeT(uint value)
        {
            m_value = (UIntPtr)value;
        }

        public uint ToUInt32()
        {
            return m_value.ToUInt32();
        }
    }
}
