// Stand-in for TextMeshPro's TMP_TextInfo (the package is not here). One quad per character, no real layout.
using UnityEngine;

namespace TMPro
{
    public partial class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];

        internal static TMP_TextInfo FromText(string text)
        {
            var info = new TMP_TextInfo();
            // Rich-text tags count as characters here; TextMeshPro excludes them.
            int count = text == null ? 0 : text.Length;
            info.characterCount = count;
            info.characterInfo = new TMP_CharacterInfo[count];
            for (int i = 0; i < count; i++)
            {
                info.characterInfo[i].character = text[i];
                info.characterInfo[i].index = i;
                info.characterInfo[i].materialReferenceIndex = 0;
                info.characterInfo[i].vertexIndex = i * 4;
                info.characterInfo[i].isVisible = !char.IsWhiteSpace(text[i]);
            }
            info.meshInfo = new TMP_MeshInfo[1];
            info.meshInfo[0].colors32 = new Color32[count * 4];
            return info;
        }
    }
}
