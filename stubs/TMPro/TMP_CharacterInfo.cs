// Stand-in for TextMeshPro's TMP_CharacterInfo and TMP_MeshInfo (the package is not here).
using UnityEngine;

namespace TMPro
{
    public partial struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int materialReferenceIndex;
        public int vertexIndex;
        public bool isVisible;
    }

    public partial struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }
}
