// Stand-in for UnityEngine's GUISkin (the engine is not here).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

        // Each named style is made once and then kept, so changes to it last.
        public GUIStyle GetStyle(string styleName)
        {
            if (!m_Styles.TryGetValue(styleName, out GUIStyle style))
            {
                style = new GUIStyle();
                style.name = styleName;
                m_Styles[styleName] = style;
            }
            return style;
        }
    }
}
