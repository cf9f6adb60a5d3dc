// Stand-in for the post-processing package's PostProcessLayer: keeps its settings; nothing is drawn (the package is not here).
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed partial class PostProcessLayer : MonoBehaviour
    {
        public LayerMask volumeLayer;

        public void Init(PostProcessResources resources)
        {
        }

        public void InitBundles()
        {
        }
    }
}
