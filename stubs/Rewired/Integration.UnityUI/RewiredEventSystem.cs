// Stand-in for Rewired.Integration.UnityUI's RewiredEventSystem (the package is not here). The game imports the namespace but uses nothing from it.
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public partial class RewiredEventSystem : EventSystem
    {
    }
}
