// Stand-in for UnityEngine's GUIStyle and GUIStyleState (the engine is not here).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    [Serializable]
    public partial class GUIStyle
    {
        private GUIStyleState m_Normal = new GUIStyleState();

        public string name { get; set; } = "";

        public GUIStyleState normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }
    }
}
