// Stand-in for UnityEngine's Graphics: drawing does nothing; Blit copies pixels (scaled) so that ReadPixels sees them (the engine is not here).
namespace UnityEngine
{
    public partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // A null dest makes Unity blit to the screen; this stub just returns.
            if (dest == null)
                return;
            int w = dest.width;
            int h = dest.height;
            Color[] pixels = new Color[w * h];
            Texture2D tex2D = source as Texture2D;
            RenderTexture rt = source as RenderTexture;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float u = (x + 0.5f) / w;
                    float v = (y + 0.5f) / h;
                    Color c;
                    if (tex2D != null && tex2D.isReadable && tex2D.width > 0 && tex2D.height > 0)
                        c = tex2D.GetPixelBilinear(u, v);
                    else if (rt != null)
                        c = rt.ReadPixelInternal((int)(u * rt.width), (int)(v * rt.height));
                    else
                        c = new Color(0f, 0f, 0f, 0f);
                    pixels[y * w + x] = c;
                }
            }
            dest.WritePixelsInternal(pixels);
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex)
        {
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows, bool receiveShadows)
        {
        }
    }
}
