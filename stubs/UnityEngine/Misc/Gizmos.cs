// Stand-in for UnityEngine's Gizmos (the engine is not here).
namespace UnityEngine
{
    /// <summary>Editor gizmo drawing; nothing is drawn, the colour and matrix are kept.</summary>
    public static partial class Gizmos
    {
        private static Color s_Color = Color.white;
        private static Matrix4x4 s_Matrix = Matrix4x4.identity;

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static Matrix4x4 matrix
        {
            get { return s_Matrix; }
            set { s_Matrix = value; }
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
