// Stand-in for Standard Assets' PostEffectsBase (the package is not here): the base of the image effects; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public partial class PostEffectsBase : MonoBehaviour
    {
    }
}
