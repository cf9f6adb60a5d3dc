// Stand-in for the PlayFab Party library's PARTY_INVITATION_REVOCABILITY enum (the native party library is not here).
using System;

namespace PartyCSharpSDK
{
    public enum PARTY_INVITATION_REVOCABILITY : UInt32
    {
        PARTY_INVITATION_REVOCABILITY_CREATOR = 0,
        PARTY_INVITATION_REVOCABILITY_ANYONE = 1,
    }
}
