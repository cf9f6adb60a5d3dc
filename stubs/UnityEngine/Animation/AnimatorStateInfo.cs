// Stand-in for UnityEngine's AnimatorStateInfo (the engine is not here).
namespace UnityEngine
{
    /// <summary>Information about an Animator state; the game only passes it along.</summary>
    public partial struct AnimatorStateInfo
    {
    }
}
