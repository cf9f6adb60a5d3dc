// Stand-in for UnityEngine's TerrainData (the engine is not here).
namespace UnityEngine
{
    /// <summary>Height map and layers of a terrain; a blank placeholder here.</summary>
    public partial class TerrainData : Object
    {
    }
}
