// Stand-in for UnityEngine.Networking's UnityWebRequestTexture (the engine is not here).
namespace UnityEngine.Networking
{
    public static partial class UnityWebRequestTexture
    {
        /// <summary>A request that downloads an image and decodes it into a readable texture.</summary>
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture(true));
        }
    }
}
