// Stand-in for UnityEngine's ReflectionProbe: rendering finishes at once and draws nothing (the engine is not here).
namespace UnityEngine
{
    public sealed partial class ReflectionProbe : Behaviour
    {
        private static int s_nextRenderId;

        public int RenderProbe()
        {
            return RenderProbe(null);
        }

        public int RenderProbe(RenderTexture targetTexture)
        {
            return ++s_nextRenderId;
        }

        public bool IsFinishedRendering(int renderId)
        {
            return renderId <= s_nextRenderId;
        }
    }
}
