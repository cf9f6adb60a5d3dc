// Stand-in for the PlayFab Party library's PARTY_MUTABLE_DATA_BUFFER (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    public partial class PARTY_MUTABLE_DATA_BUFFER
    {
        public IntPtr Buffer { get; set; }
        public UInt32 BufferByteCount { get; set; }
    }
}
