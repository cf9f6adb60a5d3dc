// Stand-in for Steamworks.NET's SteamAPI: a signed-in local client that never reaches the network.
namespace Steamworks
{
    public static partial class SteamAPI
    {
        public static bool Init()
        {
            return true;
        }

        /// <summary>The client stops: waiting answers and registered callbacks are dropped.</summary>
        public static void Shutdown()
        {
            CallbackDispatcher.Clear();
        }

        public static bool IsSteamRunning()
        {
            return true;
        }

        /// <summary>Hands finished API calls to their CallResults and posted callbacks to their Callbacks.</summary>
        public static void RunCallbacks()
        {
            CallbackDispatcher.RunFrame();
        }
    }
}
