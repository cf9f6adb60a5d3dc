// Stand-in for UnityEngine.Video's VideoClip: a blank placeholder asset (the engine is not here).
namespace UnityEngine.Video
{
    public sealed partial class VideoClip : Object
    {
        private VideoClip()
        {
        }
    }
}
