// Stand-in for UnityEngine's Avatar (the engine is not here).
namespace UnityEngine
{
    /// <summary>A humanoid rig description; a blank placeholder here.</summary>
    public partial class Avatar : Object
    {
    }
}
