// Stand-in for Rewired's ReInput.ControllerHelper (the package is not here): the attached controllers. The keyboard
// and mouse are there; joysticks only when a test attaches one.
using System.Collections.Generic;

namespace Rewired
{
    public static partial class ReInput
    {
        public sealed partial class ControllerHelper
        {
            private readonly List<Joystick> m_joysticks = new List<Joystick>();
            private readonly Mouse m_mouse = new Mouse();
            private readonly Keyboard m_keyboard = new Keyboard();
            private readonly PollingHelper m_polling = new PollingHelper();

            public IList<Joystick> Joysticks
            {
                get { return m_joysticks.AsReadOnly(); }
            }

            public int joystickCount
            {
                get { return m_joysticks.Count; }
            }

            public Mouse Mouse
            {
                get { return m_mouse; }
            }

            public Keyboard Keyboard
            {
                get { return m_keyboard; }
            }

            public PollingHelper polling
            {
                get { return m_polling; }
            }

            // Hands every joystick that no player owns to the first player without one.
            public void AutoAssignJoysticks()
            {
                foreach (Joystick joystick in m_joysticks)
                {
                    if (IsOwned(joystick))
                        continue;
                    foreach (Player p in players.Players)
                    {
                        if (p.controllers.joystickCount == 0)
                        {
                            p.controllers.AddController(joystick, false);
                            break;
                        }
                    }
                }
            }

            // Attaches a joystick, as plugging one in does (for tests); auto-assigns it when the configuration asks.
            public void AttachJoystick(Joystick joystick)
            {
                if (joystick == null || m_joysticks.Contains(joystick))
                    return;
                m_joysticks.Add(joystick);
                if (configuration.autoAssignJoysticks)
                    AutoAssignJoysticks();
            }

            public void DetachJoystick(Joystick joystick)
            {
                if (!m_joysticks.Remove(joystick))
                    return;
                foreach (Player p in players.GetPlayers(true))
                    p.controllers.RemoveController(joystick);
            }

            private static bool IsOwned(Joystick joystick)
            {
                foreach (Player p in players.GetPlayers(true))
                {
                    if (p.controllers.ContainsController(joystick))
                        return true;
                }
                return false;
            }

            public sealed partial class PollingHelper
            {
                // Nothing is pressed, so the list is empty.
                public System.Collections.ObjectModel.ReadOnlyCollection<ControllerPollingInfo> PollAllControllersForAllElementsDown()
                {
                    return new List<ControllerPollingInfo>().AsReadOnly();
                }
            }
        }
    }
}
