// Stand-in for Rewired.ComponentControls.Effects' RotateAroundAxis (the package is not here). The game imports the namespace but uses nothing from it.
using UnityEngine;

namespace Rewired.ComponentControls.Effects
{
    public partial class RotateAroundAxis : MonoBehaviour
    {
    }
}
