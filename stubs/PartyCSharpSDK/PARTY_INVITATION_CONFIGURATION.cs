// Stand-in for the PlayFab Party library's PARTY_INVITATION_CONFIGURATION (the native party library is not here).
namespace PartyCSharpSDK
{
    public partial class PARTY_INVITATION_CONFIGURATION
    {
        public string Identifier { get; set; }
        public PARTY_INVITATION_REVOCABILITY Revocability { get; set; }
        public string[] EntityIds { get; set; }
    }
}
