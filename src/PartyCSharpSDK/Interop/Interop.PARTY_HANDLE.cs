/*
 * Wraps a 64-bit handle value as a pointer-sized native handle for interop calls.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace PartyCSharpSDK.Interop
{
    internal struct PARTY_HANDLE
    {
        internal readonly IntPtr handle;

        internal PARTY_HANDLE(long handleValue)
        {
            this.handle = new IntPtr(handleValue);
        }
    }
}
