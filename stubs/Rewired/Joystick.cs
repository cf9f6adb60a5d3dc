// Stand-in for Rewired's Joystick (the package is not here). None is attached unless a test attaches one.
namespace Rewired
{
    public partial class Joystick : Controller
    {
        // For tests: a joystick to attach with ReInput.controllers.AttachJoystick.
        public Joystick(int id, string name, long? systemId = null) : base(id, name, ControllerType.Joystick)
        {
            this.systemId = systemId;
        }

        // The id the platform gives the device, when it gives one.
        public long? systemId { get; private set; }
    }
}
