// Stand-in for UnityEngine.EventSystems' UIBehaviour (the engine is not here).
namespace UnityEngine.EventSystems
{
    // Base of the UI components. Its life-cycle methods are protected virtual, as in the engine,
    // so that the UI parts can extend them and the stand-in's MonoBehaviour loop still calls them.
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
