// Stand-in for the post-processing package's PostProcessResources: a blank placeholder asset (the package is not here).
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed partial class PostProcessResources : ScriptableObject
    {
    }
}
