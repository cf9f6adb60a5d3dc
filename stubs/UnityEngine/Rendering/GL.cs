// Stand-in for UnityEngine's GL: immediate drawing does nothing (the engine is not here).
using System;

namespace UnityEngine
{
    public sealed partial class GL
    {
        public static bool wireframe { get; set; }

        public const int LINES = 1;
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }

        /// <summary>There is no graphics API here; the projection is returned unchanged.</summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture)
        {
            return proj;
        }

        public static void IssuePluginEvent(IntPtr callback, int eventID)
        {
        }
    }
}
