// Stand-in for UnityEngine.AI's NavMesh (the engine is not here).
namespace UnityEngine.AI
{
    /// <summary>The navigation mesh of the scene; none is baked here, so it is empty.</summary>
    public static partial class NavMesh
    {
        public static NavMeshTriangulation CalculateTriangulation()
        {
            NavMeshTriangulation triangulation = new NavMeshTriangulation();
            triangulation.vertices = new Vector3[0];
            triangulation.indices = new int[0];
            triangulation.areas = new int[0];
            return triangulation;
        }
    }
}
