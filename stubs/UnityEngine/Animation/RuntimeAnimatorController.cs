// Stand-in for UnityEngine's RuntimeAnimatorController (the engine is not here).
namespace UnityEngine
{
    /// <summary>An animation state machine asset; a blank placeholder here.</summary>
    public partial class RuntimeAnimatorController : Object
    {
    }
}
