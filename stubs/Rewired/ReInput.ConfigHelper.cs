// Stand-in for Rewired's ReInput.ConfigHelper (the package is not here): the run-time settings of the input manager.
namespace Rewired
{
    public static partial class ReInput
    {
        public sealed partial class ConfigHelper
        {
            public bool autoAssignJoysticks { get; set; } = true;
        }
    }
}
