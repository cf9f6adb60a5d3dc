// Stand-in for the post-processing package's PostProcessVolume: keeps its profile and blend settings (the package is not here).
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed partial class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;

        public bool isGlobal = false;

        [Range(0f, 1f)]
        public float weight = 1f;
    }
}
