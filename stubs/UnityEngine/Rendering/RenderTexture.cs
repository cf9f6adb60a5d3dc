// Stand-in for UnityEngine's RenderTexture: keeps its descriptor and a pixel buffer that Graphics.Blit fills and Texture2D.ReadPixels reads (the engine is not here).
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_temporaryPool = new List<RenderTexture>();

        private RenderTextureDescriptor m_descriptor;
        private Color[] m_pixels;
        private bool m_created;

        public static RenderTexture active { get; set; }

        protected RenderTexture()
        {
            SetDescriptor(new RenderTextureDescriptor(256, 256, RenderTextureFormat.Default, 0));
        }

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetDescriptor(new RenderTextureDescriptor(width, height, format, depth));
        }

        public RenderTexture(int width, int height, GraphicsFormat colorFormat, GraphicsFormat depthStencilFormat, int mipCount)
        {
            RenderTextureDescriptor desc = new RenderTextureDescriptor(width, height, RenderTextureFormat.Default, 0);
            desc.graphicsFormat = colorFormat;
            desc.depthStencilFormat = depthStencilFormat;
            desc.depthBufferBits = BitsFromDepthFormat(depthStencilFormat);
            desc.mipCount = mipCount;
            desc.useMipMap = mipCount > 1;
            SetDescriptor(desc);
        }

        public RenderTexture(RenderTextureDescriptor desc)
        {
            SetDescriptor(desc);
        }

        private void SetDescriptor(RenderTextureDescriptor desc)
        {
            m_descriptor = desc;
            m_width = desc.width;
            m_height = desc.height;
            m_pixels = null;
        }

        public RenderTextureDescriptor descriptor
        {
            get => m_descriptor;
            set => SetDescriptor(value);
        }

        public override int width
        {
            get => m_width;
            set { m_width = value; m_descriptor.width = value; m_pixels = null; }
        }

        public override int height
        {
            get => m_height;
            set { m_height = value; m_descriptor.height = value; m_pixels = null; }
        }

        public int depth
        {
            get => m_descriptor.depthBufferBits;
            set { m_descriptor.depthBufferBits = value; m_descriptor.depthStencilFormat = DepthFormatFromBits(value); }
        }

        public GraphicsFormat depthStencilFormat
        {
            get => m_descriptor.depthStencilFormat;
            set { m_descriptor.depthStencilFormat = value; m_descriptor.depthBufferBits = BitsFromDepthFormat(value); }
        }

        public RenderTextureFormat format
        {
            get => m_descriptor.colorFormat;
            set { m_descriptor.colorFormat = value; m_descriptor.graphicsFormat = ToGraphicsFormat(value); }
        }

        public GraphicsFormat graphicsFormat
        {
            get => m_descriptor.graphicsFormat;
            set => m_descriptor.graphicsFormat = value;
        }

        /// <summary>
        /// Only a flag is set and true is always returned; Unity allocates the texture on the GPU
        /// here.
        /// </summary>
        public bool Create()
        {
            m_created = true;
            return true;
        }

        public bool IsCreated()
        {
            return m_created;
        }

        public void Release()
        {
            m_created = false;
            m_pixels = null;
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, RenderTextureFormat.Default, 0));
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, RenderTextureFormat.Default, depthBuffer));
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, format, depthBuffer));
        }

        public static RenderTexture GetTemporary(RenderTextureDescriptor desc)
        {
            for (int i = 0; i < s_temporaryPool.Count; i++)
            {
                RenderTexture rt = s_temporaryPool[i];
                // Only size, color format and depth bits must match; Unity's pool also compares
                // the rest of the descriptor, such as antialiasing and mip settings.
                if (rt != null && rt.m_descriptor.width == desc.width && rt.m_descriptor.height == desc.height
                    && rt.m_descriptor.colorFormat == desc.colorFormat && rt.m_descriptor.depthBufferBits == desc.depthBufferBits)
                {
                    s_temporaryPool.RemoveAt(i);
                    return rt;
                }
            }
            RenderTexture created = new RenderTexture(desc);
            created.name = "TempBuffer";
            created.Create();
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null || s_temporaryPool.Contains(temp))
                return;
            temp.m_pixels = null;
            s_temporaryPool.Add(temp);
        }

        internal Color ReadPixelInternal(int x, int y)
        {
            if (m_pixels == null || x < 0 || y < 0 || x >= m_width || y >= m_height)
                return new Color(0f, 0f, 0f, 0f);
            return m_pixels[y * m_width + x];
        }

        internal void WritePixelsInternal(Color[] pixels)
        {
            m_pixels = pixels;
        }

        internal static GraphicsFormat ToGraphicsFormat(RenderTextureFormat format)
        {
            switch (format)
            {
                case RenderTextureFormat.ARGBHalf:
                case RenderTextureFormat.DefaultHDR:
                    return GraphicsFormat.R16G16B16A16_SFloat;
                case RenderTextureFormat.ARGBFloat:
                    return GraphicsFormat.R32G32B32A32_SFloat;
                case RenderTextureFormat.R8:
                    return GraphicsFormat.R8_UNorm;
                case RenderTextureFormat.Depth:
                case RenderTextureFormat.Shadowmap:
                    return GraphicsFormat.None;
                default:
                    return GraphicsFormat.R8G8B8A8_UNorm;
            }
        }

        internal static GraphicsFormat DepthFormatFromBits(int bits)
        {
            if (bits <= 0) return GraphicsFormat.None;
            if (bits <= 16) return GraphicsFormat.D16_UNorm;
            if (bits <= 24) return GraphicsFormat.D24_UNorm_S8_UInt;
            return GraphicsFormat.D32_SFloat_S8_UInt;
        }

        internal static int BitsFromDepthFormat(GraphicsFormat format)
        {
            switch (format)
            {
                case GraphicsFormat.D16_UNorm: return 16;
                case GraphicsFormat.D24_UNorm:
                case GraphicsFormat.D24_UNorm_S8_UInt: return 24;
                case GraphicsFormat.D32_SFloat:
                case GraphicsFormat.D32_SFloat_S8_UInt: return 32;
                default: return 0;
            }
        }
    }
}
