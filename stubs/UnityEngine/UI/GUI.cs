// Stand-in for UnityEngine's immediate-mode GUI (the engine is not here). Nothing is drawn and no
// button is pressed; the state the game sets is kept.
namespace UnityEngine
{
    public partial class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin s_Skin;
        private static GUISkin s_DefaultSkin;
        private static Matrix4x4 s_Matrix = Matrix4x4.identity;
        private static Color s_BackgroundColor = Color.white;

        // Setting null goes back to the built-in skin.
        public static GUISkin skin
        {
            get
            {
                if (s_Skin != null)
                    return s_Skin;
                if (s_DefaultSkin == null)
                    s_DefaultSkin = ScriptableObject.CreateInstance<GUISkin>();
                return s_DefaultSkin;
            }
            set { s_Skin = value; }
        }

        public static Matrix4x4 matrix
        {
            get { return s_Matrix; }
            set { s_Matrix = value; }
        }

        public static Color backgroundColor
        {
            get { return s_BackgroundColor; }
            set { s_BackgroundColor = value; }
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static void Label(Rect position, string text)
        {
        }

        // The window is not drawn, so its function is not called.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return clientRect;
        }
    }
}
