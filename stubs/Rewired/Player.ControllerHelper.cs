// Stand-in for Rewired's Player.ControllerHelper (the package is not here): the controllers a player owns. A player
// owns the keyboard and mouse when it is player 0, and joysticks only when they are assigned.
using System.Collections.Generic;

namespace Rewired
{
    public partial class Player
    {
        public sealed partial class ControllerHelper
        {
            private readonly Player m_player;
            private readonly List<Controller> m_controllers = new List<Controller>();
            private readonly List<PlayerActiveControllerChangedDelegate> m_lastActiveChanged = new List<PlayerActiveControllerChangedDelegate>();
            private Controller m_lastActive;

            internal ControllerHelper(Player player)
            {
                m_player = player;
            }

            /// <summary>
            /// Read-only here and fixed by the player's id, which only player 0 passes, unlike
            /// Rewired, where hasKeyboard can be set to assign or unassign the keyboard; hasMouse
            /// below follows the same rule.
            /// </summary>
            public bool hasKeyboard { get { return m_player.id == 0; } }

            public bool hasMouse { get { return m_player.id == 0; } }

            public int joystickCount
            {
                get
                {
                    int count = 0;
                    foreach (Controller c in m_controllers)
                    {
                        if (c.type == ControllerType.Joystick)
                            count++;
                    }
                    return count;
                }
            }

            public IEnumerable<Controller> Controllers
            {
                get
                {
                    var list = new List<Controller>();
                    if (hasKeyboard)
                        list.Add(ReInput.controllers.Keyboard);
                    if (hasMouse)
                        list.Add(ReInput.controllers.Mouse);
                    list.AddRange(m_controllers);
                    return list;
                }
            }

            // The controller the player used last; null while none has been used, as nothing is pressed here.
            public Controller GetLastActiveController()
            {
                return m_lastActive;
            }

            // Makes a controller the last active one (for tests), telling the listeners.
            public void SetLastActiveController(Controller controller)
            {
                if (m_lastActive == controller)
                    return;
                m_lastActive = controller;
                foreach (PlayerActiveControllerChangedDelegate d in m_lastActiveChanged.ToArray())
                    d(m_player, controller);
            }

            public void AddLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                if (callback != null)
                    m_lastActiveChanged.Add(callback);
            }

            // Removes a delegate equal to the given one (same method and target).
            public void RemoveLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                if (callback != null)
                    m_lastActiveChanged.Remove(callback);
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || m_controllers.Contains(controller))
                    return;
                if (removeFromOtherPlayers)
                {
                    foreach (Player p in ReInput.players.GetPlayers(true))
                    {
                        if (p != m_player)
                            p.controllers.RemoveController(controller);
                    }
                }
                m_controllers.Add(controller);
            }

            public bool RemoveController(Controller controller)
            {
                if (m_lastActive == controller)
                    m_lastActive = null;
                return m_controllers.Remove(controller);
            }

            public bool ContainsController(Controller controller)
            {
                return m_controllers.Contains(controller);
            }
        }
    }
}
