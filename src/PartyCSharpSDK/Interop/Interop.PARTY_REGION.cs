/*
 * Mirrors a region entry as an inline 20-byte name field plus a round-trip latency. The
 * constructor writes the name as null-terminated UTF-8 limited to the field, and GetRegionName
 * pins the field to decode it back into a string.
 */
namespace PartyCSharpSDK.Interop
{
    internal unsafe struct PARTY_REGION
    {
        private fixed byte regionName[20];
        internal readonly uint roundTripLatencyInMilliseconds;

        internal unsafe string GetRegionName()
        {
            fixed (byte* tmpPtr = this.regionName)
            {
                return Converters.BytePointerToString(tmpPtr, 20);
            }
        }

        internal unsafe PARTY_REGION(PartyCSharpSDK.PARTY_REGION publicObject)
        {
            fixed (byte* tmpPtr = this.regionName)
            {
                Converters.StringToNullTerminatedUTF8FixedPointer(publicObject.RegionName, tmpPtr, 20);
            }
            this.roundTripLatencyInMilliseconds = publicObject.RoundTripLatencyInMilliseconds;
        }
    }
}
