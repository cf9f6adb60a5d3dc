/*
 * Copies a buffer pointer and byte count from the public struct into the interop struct; no memory
 * is allocated or copied here.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_MUTABLE_DATA_BUFFER
    {
        internal readonly IntPtr buffer;
        internal readonly uint bufferByteCount;

        internal PARTY_MUTABLE_DATA_BUFFER(PartyCSharpSDK.PARTY_MUTABLE_DATA_BUFFER publicObject)
        {
            this.buffer = publicObject.Buffer;
            this.bufferByteCount = publicObject.BufferByteCount;
        }
    }
}
