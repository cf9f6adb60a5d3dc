// Stand-in for UnityEngine's CharacterJoint (the engine is not here).
namespace UnityEngine
{
    /// <summary>A ragdoll joint; nothing is simulated, so it holds nothing.</summary>
    public partial class CharacterJoint : Component
    {
    }
}
