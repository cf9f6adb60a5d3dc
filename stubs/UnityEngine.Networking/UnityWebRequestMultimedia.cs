// Stand-in for UnityEngine.Networking's UnityWebRequestMultimedia (the engine is not here).
namespace UnityEngine.Networking
{
    public static partial class UnityWebRequestMultimedia
    {
        /// <summary>A request that downloads a sound file and decodes it into a clip.</summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAudioClip(uri, audioType));
        }
    }
}
