// Stand-in for UnityEngine.AI's NavMeshTriangulation (the engine is not here).
namespace UnityEngine.AI
{
    /// <summary>The triangles of a navigation mesh.</summary>
    public partial struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
        public int[] areas;
    }
}
