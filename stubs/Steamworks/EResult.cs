// Stand-in for Steamworks.NET's EResult enum (the Steam client is not here).
namespace Steamworks
{
    public enum EResult
    {
        k_EResultNone = 0,
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultNoConnection = 3,
        k_EResultInvalidParam = 8,
        k_EResultFileNotFound = 9,
        k_EResultAccessDenied = 15,
        k_EResultNotLoggedOn = 21,
        k_EResultLimitExceeded = 25,
        k_EResultLockingFailed = 33,
        k_EResultRateLimitExceeded = 84,
    }
}
