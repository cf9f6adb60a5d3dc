// Stand-in for UnityEngine.AI's NavMeshBuildSource (the engine is not here).
namespace UnityEngine.AI
{
    /// <summary>One piece of geometry handed to a navigation mesh build.</summary>
    public partial struct NavMeshBuildSource
    {
        private Matrix4x4 m_Transform;
        private NavMeshBuildSourceShape m_Shape;
        private int m_Area;
        private Object m_SourceObject;

        public Matrix4x4 transform { get { return m_Transform; } set { m_Transform = value; } }
        public NavMeshBuildSourceShape shape { get { return m_Shape; } set { m_Shape = value; } }
        public int area { get { return m_Area; } set { m_Area = value; } }
        public Object sourceObject { get { return m_SourceObject; } set { m_SourceObject = value; } }
    }
}
