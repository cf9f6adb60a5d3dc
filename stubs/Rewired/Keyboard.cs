// Stand-in for Rewired's Keyboard (the package is not here): the keyboard, no key held.
namespace Rewired
{
    public sealed partial class Keyboard : Controller
    {
        internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard)
        {
        }
    }
}
