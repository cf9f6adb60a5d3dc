// Stand-in for UnityEngine's GL: immediate drawing does nothing (the engine is not here).
using System;

namespace UnityEngine
{
    public sealed partial class GL
    {
        public static bool wireframe { get; set; }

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
