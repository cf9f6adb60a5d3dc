// Stand-in for TextMeshPro's TMP_FontAsset (the package is not here). A font asset with its material; no glyphs.
using UnityEngine;

namespace TMPro
{
    public partial class TMP_FontAsset : ScriptableObject
    {
        public Material material;
    }
}
