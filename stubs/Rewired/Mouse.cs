// Stand-in for Rewired's Mouse (the package is not here): the mouse, at rest, with no button held.
using UnityEngine;

namespace Rewired
{
    public sealed partial class Mouse : Controller
    {
        internal Mouse() : base(0, "Mouse", ControllerType.Mouse)
        {
        }

        public Vector2 screenPositionDelta
        {
            get { return Vector2.zero; }
        }

        public float GetAxis(int index)
        {
            return 0f;
        }

        public bool GetButton(int index)
        {
            return false;
        }
    }
}
