// Stand-in for UnityEngine.Networking's DownloadHandlerTexture (the engine is not here).
namespace UnityEngine.Networking
{
    /// <summary>Decodes the received image into a texture.</summary>
    public partial class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool m_Readable;
        private Texture2D m_Texture;

        public DownloadHandlerTexture(bool readable)
        {
            m_Readable = readable;
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        internal override bool ReceiveContent(byte[] bytes, out string error)
        {
            base.ReceiveContent(bytes, out error);
            Texture2D texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes, !m_Readable))
            {
                error = "The downloaded bytes are not an image that can be read.";
                return false;
            }
            m_Texture = texture;
            return true;
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            DownloadHandlerTexture handler = www.downloadHandler as DownloadHandlerTexture;
            if (handler == null)
            {
                throw new System.InvalidOperationException("The request has no texture download handler.");
            }
            return handler.texture;
        }
    }
}
