/*
 * Describes a data buffer for native calls as a pointer and a byte count. One constructor copies a
 * managed byte array into memory owned by a disposable collection; the other wraps an existing
 * pointer and size as given.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_DATA_BUFFER
    {
        internal readonly IntPtr buffer;
        internal readonly uint bufferByteCount;

        internal PARTY_DATA_BUFFER(byte[] publicObject, DisposableCollection disposableCollection)
        {
            // The checked cast makes a length too large for uint throw rather than wrap.
            this.bufferByteCount = checked((uint)publicObject.Length);

            // An empty array gets a null pointer and no allocation.
            if (this.bufferByteCount > 0)
            {
                // The allocation is added to the caller's collection, which owns it; the struct
                // itself frees nothing.
                this.buffer = disposableCollection.Add(new DisposableBuffer(publicObject.Length)).IntPtr;

                System.Runtime.InteropServices.Marshal.Copy(publicObject, 0, this.buffer, publicObject.Length);
            }
            else
            {
                this.buffer = IntPtr.Zero;
            }
        }

        internal PARTY_DATA_BUFFER(IntPtr bufferPtr, uint bufferSize)
        {
            this.buffer = bufferPtr;
            this.bufferByteCount = bufferSize;
        }
    }
}
