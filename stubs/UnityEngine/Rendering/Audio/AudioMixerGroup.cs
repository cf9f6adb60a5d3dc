// Stand-in for UnityEngine.Audio's AudioMixerGroup (the engine is not here).
namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object
    {
        protected AudioMixerGroup()
        {
        }
    }
}
