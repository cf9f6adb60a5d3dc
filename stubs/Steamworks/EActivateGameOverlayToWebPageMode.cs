// Stand-in for Steamworks.NET's EActivateGameOverlayToWebPageMode enum (the Steam client is not here).
namespace Steamworks
{
    public enum EActivateGameOverlayToWebPageMode
    {
        k_EActivateGameOverlayToWebPageMode_Default = 0,
        k_EActivateGameOverlayToWebPageMode_Modal = 1,
    }
}
