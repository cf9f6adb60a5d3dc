// Stand-in for UnityEngine's Terrain (the engine is not here).
namespace UnityEngine
{
    /// <summary>A terrain; draws nothing and keeps its data.</summary>
    public partial class Terrain : Behaviour
    {
        [SerializeField] private TerrainData m_TerrainData;

        public TerrainData terrainData
        {
            get { return m_TerrainData; }
            set { m_TerrainData = value; }
        }
    }
}
