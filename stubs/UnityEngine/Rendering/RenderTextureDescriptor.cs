// Stand-in for UnityEngine's RenderTextureDescriptor (the engine is not here).
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public partial struct RenderTextureDescriptor
    {
        public int width { get; set; }
        public int height { get; set; }
        public int msaaSamples { get; set; }
        public int volumeDepth { get; set; }
        public int mipCount { get; set; }
        public GraphicsFormat graphicsFormat { get; set; }
        public GraphicsFormat depthStencilFormat { get; set; }
        public RenderTextureFormat colorFormat { get; set; }
        public int depthBufferBits { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool sRGB { get; set; }
        public bool enableRandomWrite { get; set; }

        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat, int depthBufferBits)
        {
            this.width = width;
            this.height = height;
            msaaSamples = 1;
            volumeDepth = 1;
            mipCount = -1;
            this.colorFormat = colorFormat;
            graphicsFormat = RenderTexture.ToGraphicsFormat(colorFormat);
            this.depthBufferBits = depthBufferBits;
            depthStencilFormat = RenderTexture.DepthFormatFromBits(depthBufferBits);
            useMipMap = false;
            autoGenerateMips = true;
            sRGB = false;
            enableRandomWrite = false;
        }
    }
}
