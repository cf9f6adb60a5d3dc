// Stand-in for Malbers Animations' BoolEvent (the package is not here): a UnityEvent carrying a bool.
using UnityEngine.Events;

namespace MalbersAnimations.Events
{
    [System.Serializable]
    public partial class BoolEvent : UnityEvent<bool>
    {
    }
}
