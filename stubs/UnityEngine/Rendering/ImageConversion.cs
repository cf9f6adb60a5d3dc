// Stand-in for UnityEngine's ImageConversion (the engine is not here).
namespace UnityEngine
{
    public static partial class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable)
        {
            return tex.LoadImage(data, markNonReadable);
        }

        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            return tex.LoadImage(data, false);
        }

        public static byte[] EncodeToPNG(Texture2D tex)
        {
            return tex.EncodeToPNG();
        }

        public static byte[] EncodeToJPG(Texture2D tex, int quality)
        {
            return tex.EncodeToJPG(quality);
        }

        public static byte[] EncodeToJPG(Texture2D tex)
        {
            return tex.EncodeToJPG();
        }
    }
}
