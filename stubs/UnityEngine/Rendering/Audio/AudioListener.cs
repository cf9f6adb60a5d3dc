// Stand-in for UnityEngine's AudioListener (the engine is not here).
namespace UnityEngine
{
    public sealed partial class AudioListener : Behaviour
    {
    }
}
