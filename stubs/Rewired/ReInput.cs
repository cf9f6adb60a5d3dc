// Stand-in for Rewired's ReInput (the package is not here). Input is ready, no device is pressed and no joystick is
// attached unless a test adds one through ReInput.controllers.
namespace Rewired
{
    public static partial class ReInput
    {
        private static readonly PlayerHelper s_players = new PlayerHelper();
        private static readonly ControllerHelper s_controllers = new ControllerHelper();
        private static readonly ConfigHelper s_configuration = new ConfigHelper();

        // The game's input manager is taken to be in the scene, so input is always ready.
        public static bool isReady
        {
            get { return true; }
        }

        public static PlayerHelper players
        {
            get { return s_players; }
        }

        public static ControllerHelper controllers
        {
            get { return s_controllers; }
        }

        public static ConfigHelper configuration
        {
            get { return s_configuration; }
        }
    }
}
