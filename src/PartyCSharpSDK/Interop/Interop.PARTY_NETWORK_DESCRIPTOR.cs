/*
 * Mirrors a network descriptor as three inline fixed-size byte fields, so the struct can be passed
 * by value to native code. The constructor writes the two text fields as null-terminated UTF-8
 * capped at their field sizes and copies the opaque bytes verbatim. The getters read the fields
 * back as strings or as a fresh 301-byte array.
 */
using System;
using System.Runtime.InteropServices;

namespace PartyCSharpSDK.Interop
{
    internal unsafe struct PARTY_NETWORK_DESCRIPTOR
    {
        private fixed byte networkIdentifier[37];
        private fixed byte regionName[20];
        private fixed byte opaqueConnectionInformation[301];

        internal unsafe string GetNetworkIdentifier()
        {
            // fixed pins the inline buffer so the pointer stays valid while it is read.
            fixed (byte* tmpPtr = this.networkIdentifier)
            {
                return Converters.BytePointerToString(tmpPtr, 37);
            }
        }

        internal unsafe string GetRegionName()
        {
            fixed (byte* tmpPtr = this.regionName)
            {
                return Converters.BytePointerToString(tmpPtr, 20);
            }
        }

        internal unsafe byte[] GetOpaqueConnectionInformation()
        {
            fixed (byte* tmpPtr = this.opaqueConnectionInformation)
            {
                // A new array is returned on each call, so callers can change it without touching
                // the struct.
                var buffer = new byte[301];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)tmpPtr, buffer, 0, 301);
                return buffer;
            }
        }

        internal unsafe PARTY_NETWORK_DESCRIPTOR(PartyCSharpSDK.PARTY_NETWORK_DESCRIPTOR publicObject)
        {
            fixed (byte* tmpPtr = this.networkIdentifier)
            {
                Converters.StringToNullTerminatedUTF8FixedPointer(publicObject.NetworkIdentifier, tmpPtr, 37);
            }
            fixed (byte* tmpPtr2 = this.regionName)
            {
                Converters.StringToNullTerminatedUTF8FixedPointer(publicObject.RegionName, tmpPtr2, 20);
            }
            fixed (byte* tmpPtr3 = this.opaqueConnectionInformation)
            {
                // Exactly 301 bytes are copied, so the public array must hold at least that many
                // or Marshal.Copy throws.
                System.Runtime.InteropServices.Marshal.Copy(publicObject.OpaqueConnectionInformation, 0, (IntPtr)tmpPtr3, 301);
            }
        }
    }
}
