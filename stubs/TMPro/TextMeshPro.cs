// Stand-in for TextMeshPro's TextMeshPro (the package is not here). A world-space text that keeps its text and settings.
using UnityEngine;

namespace TMPro
{
    public partial class TextMeshPro : TMP_Text
    {
        // The renderer and mesh filter on the same object, as the package's text draws through them.
        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public MeshFilter meshFilter
        {
            get { return GetComponent<MeshFilter>(); }
        }
    }
}
