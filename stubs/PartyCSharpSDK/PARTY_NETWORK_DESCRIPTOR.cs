// Stand-in for the PlayFab Party library's PARTY_NETWORK_DESCRIPTOR (the native party library is not here).
namespace PartyCSharpSDK
{
    public partial class PARTY_NETWORK_DESCRIPTOR
    {
        public string NetworkIdentifier { get; set; }
        public string RegionName { get; set; }
        public byte[] OpaqueConnectionInformation { get; set; }
    }
}
