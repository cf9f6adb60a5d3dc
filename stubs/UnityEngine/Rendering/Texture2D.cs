// Stand-in for UnityEngine's Texture2D: keeps real pixel data, decodes and encodes images through StbImageSharp/StbImageWriteSharp (the engine is not here).
using System;
using System.IO;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        // Pixels are kept bottom row first, like the engine: index = y * width + x.
        private Color[] m_pixels = new Color[0];
        private TextureFormat m_format = TextureFormat.RGBA32;
        private bool m_mipChain = true;
        private bool m_readable = true;

        /// <summary>A blank 1x1 placeholder (art that is not here).</summary>
        protected Texture2D()
            : this(1, 1, TextureFormat.RGBA32, false)
        {
        }

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height, textureFormat, mipChain);
        }

        public TextureFormat format => m_format;

        public override bool isReadable => m_readable;

        public override int width
        {
            get => m_width;
            set => throw new Exception("To resize a Texture2D, call Reinitialize; its width is read-only.");
        }

        public override int height
        {
            get => m_height;
            set => throw new Exception("To resize a Texture2D, call Reinitialize; its height is read-only.");
        }

        public override int mipmapCount
        {
            get
            {
                if (!m_mipChain)
                    return 1;
                int size = Math.Max(1, Math.Max(m_width, m_height));
                int count = 1;
                while (size > 1) { size >>= 1; count++; }
                return count;
            }
        }

        private void Allocate(int w, int h, TextureFormat fmt, bool mipChain)
        {
            if (w < 0 || h < 0)
                throw new ArgumentException("A texture of " + w + " x " + h + " pixels cannot be made.");
            m_width = w;
            m_height = h;
            m_format = fmt;
            m_mipChain = mipChain;
            m_pixels = new Color[w * h];
        }

        private void CheckReadable()
        {
            if (!m_readable)
                throw new InvalidOperationException("The pixels of texture '" + name + "' are not kept for scripts to read or write.");
        }

        private static bool IsEightBit(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.RHalf:
                case TextureFormat.RGHalf:
                case TextureFormat.RGBAHalf:
                case TextureFormat.RFloat:
                case TextureFormat.RGFloat:
                case TextureFormat.RGBAFloat:
                case TextureFormat.R16:
                    return false;
                default:
                    return true;
            }
        }

        // What the engine would read back after storing a color in this format.
        private Color Store(Color c)
        {
            if (IsEightBit(m_format))
            {
                c.r = Q(c.r); c.g = Q(c.g); c.b = Q(c.b); c.a = Q(c.a);
            }
            switch (m_format)
            {
                case TextureFormat.Alpha8:
                    return new Color(0f, 0f, 0f, c.a);
                case TextureFormat.R8:
                case TextureFormat.R16:
                case TextureFormat.RHalf:
                case TextureFormat.RFloat:
                    return new Color(c.r, 0f, 0f, 1f);
                case TextureFormat.RGHalf:
                case TextureFormat.RGFloat:
                    return new Color(c.r, c.g, 0f, 1f);
                case TextureFormat.RGB24:
                case TextureFormat.RGB565:
                case TextureFormat.DXT1:
                    return new Color(c.r, c.g, c.b, 1f);
                default:
                    return c;
            }
        }

        private static float Q(float v)
        {
            return ToByte(v) / 255f;
        }

        private static byte ToByte(float v)
        {
            if (v <= 0f) return 0;
            if (v >= 1f) return 255;
            return (byte)Math.Round(v * 255f);
        }

        private int Wrap(int v, int size)
        {
            if (size <= 0) return 0;
            if (wrapMode == TextureWrapMode.Repeat)
            {
                v %= size;
                return v < 0 ? v + size : v;
            }
            return v < 0 ? 0 : (v >= size ? size - 1 : v);
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            if (m_width == 0 || m_height == 0)
                return new Color(0f, 0f, 0f, 0f);
            return m_pixels[Wrap(y, m_height) * m_width + Wrap(x, m_width)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            CheckReadable();
            if (m_width == 0 || m_height == 0)
                return new Color(0f, 0f, 0f, 0f);
            float fx = u * m_width - 0.5f;
            float fy = v * m_height - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color a = GetPixel(x0, y0), b = GetPixel(x0 + 1, y0), c = GetPixel(x0, y0 + 1), d = GetPixel(x0 + 1, y0 + 1);
            return Lerp(Lerp(a, b, tx), Lerp(c, d, tx), ty);
        }

        private static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public Color[] GetPixels()
        {
            CheckReadable();
            return (Color[])m_pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckReadable();
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(m_pixels, (y + j) * m_width + x, result, j * blockWidth, blockWidth);
            return result;
        }

        public Color32[] GetPixels32()
        {
            CheckReadable();
            Color32[] result = new Color32[m_pixels.Length];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                Color c = m_pixels[i];
                result[i] = new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
            }
            return result;
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            if (x < 0 || y < 0 || x >= m_width || y >= m_height)
                return;
            m_pixels[y * m_width + x] = Store(color);
        }

        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length < m_pixels.Length)
                throw new ArgumentException("Fewer colors given than the texture has pixels.");
            for (int i = 0; i < m_pixels.Length; i++)
                m_pixels[i] = Store(colors[i]);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckReadable();
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Fewer colors given than the block has pixels.");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_pixels[(y + j) * m_width + x + i] = Store(colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length < m_pixels.Length)
                throw new ArgumentException("Fewer colors given than the texture has pixels.");
            for (int i = 0; i < m_pixels.Length; i++)
                m_pixels[i] = Store(FromColor32(colors[i]));
        }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            CheckReadable();
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Fewer colors given than the block has pixels.");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_pixels[(y + j) * m_width + x + i] = Store(FromColor32(colors[j * blockWidth + i]));
        }

        private static Color FromColor32(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_width || y + h > m_height)
                throw new ArgumentException("The block does not lie inside the texture.");
        }

        /// <summary>
        /// Nothing is uploaded here; Unity sends the pixels to the GPU. Reads already see SetPixel
        /// changes without calling this.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            if (makeNoLongerReadable)
                m_readable = false;
        }

        public bool Reinitialize(int width, int height)
        {
            return Reinitialize(width, height, m_format, m_mipChain);
        }

        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            CheckReadable();
            Allocate(width, height, format, hasMipMap);
            return true;
        }

        public bool Resize(int width, int height)
        {
            return Reinitialize(width, height);
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            return Reinitialize(width, height, format, hasMipMap);
        }

        /// <summary>Compression is the GPU's business; the pixels stay as they are.</summary>
        public void Compress(bool highQuality)
        {
        }

        /// <summary>Copies from RenderTexture.active (or the blank screen) into this texture, engine row order.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            CheckReadable();
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x;
            int sy = (int)source.y;
            int sw = (int)source.width;
            int sh = (int)source.height;
            for (int j = 0; j < sh; j++)
            {
                int dy = destY + j;
                if (dy < 0 || dy >= m_height)
                    continue;
                for (int i = 0; i < sw; i++)
                {
                    int dx = destX + i;
                    if (dx < 0 || dx >= m_width)
                        continue;
                    Color c = rt != null ? rt.ReadPixelInternal(sx + i, sy + j) : new Color(0f, 0f, 0f, 1f);
                    m_pixels[dy * m_width + dx] = Store(c);
                }
            }
        }

        internal Color[] PixelsInternal => m_pixels;

        private int BytesPerPixel()
        {
            switch (m_format)
            {
                case TextureFormat.Alpha8:
                case TextureFormat.R8:
                    return 1;
                case TextureFormat.RGB24:
                    return 3;
                case TextureFormat.R16:
                case TextureFormat.RHalf:
                case TextureFormat.RGB565:
                case TextureFormat.ARGB4444:
                case TextureFormat.RGBA4444:
                    return 2;
                case TextureFormat.RGHalf:
                case TextureFormat.RFloat:
                    return 4;
                case TextureFormat.RGBAHalf:
                case TextureFormat.RGFloat:
                    return 8;
                case TextureFormat.RGBAFloat:
                    return 16;
                default:
                    return 4;
            }
        }

        /// <summary>The first mip level's bytes in the texture's format (compressed and packed 16-bit formats are given as RGBA32).</summary>
        public byte[] GetRawTextureData()
        {
            CheckReadable();
            int bpp = BytesPerPixel();
            byte[] data = new byte[m_pixels.Length * bpp];
            for (int i = 0; i < m_pixels.Length; i++)
                WritePixel(data, i * bpp, m_pixels[i]);
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            CheckReadable();
            int bpp = BytesPerPixel();
            // Only the first level's size is required, even with a mip chain; Unity also expects
            // data for every mip level.
            if (data == null || data.Length < m_pixels.Length * bpp)
                throw new ArgumentException("LoadRawTextureData was given " + (data == null ? 0 : data.Length) + " bytes; the texture needs " + m_pixels.Length * bpp + ".");
            for (int i = 0; i < m_pixels.Length; i++)
                m_pixels[i] = Store(ReadPixel(data, i * bpp));
        }

        private void WritePixel(byte[] d, int o, Color c)
        {
            switch (m_format)
            {
                case TextureFormat.Alpha8:
                    d[o] = ToByte(c.a); break;
                case TextureFormat.R8:
                    d[o] = ToByte(c.r); break;
                case TextureFormat.RGB24:
                    d[o] = ToByte(c.r); d[o + 1] = ToByte(c.g); d[o + 2] = ToByte(c.b); break;
                case TextureFormat.ARGB32:
                    d[o] = ToByte(c.a); d[o + 1] = ToByte(c.r); d[o + 2] = ToByte(c.g); d[o + 3] = ToByte(c.b); break;
                case TextureFormat.BGRA32:
                    d[o] = ToByte(c.b); d[o + 1] = ToByte(c.g); d[o + 2] = ToByte(c.r); d[o + 3] = ToByte(c.a); break;
                case TextureFormat.R16:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 2), (ushort)Math.Round(Math.Clamp(c.r, 0f, 1f) * 65535f)); break;
                case TextureFormat.RHalf:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 2), (Half)c.r); break;
                case TextureFormat.RGHalf:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 2), (Half)c.r);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 2, 2), (Half)c.g); break;
                case TextureFormat.RGBAHalf:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 2), (Half)c.r);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 2, 2), (Half)c.g);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 4, 2), (Half)c.b);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 6, 2), (Half)c.a); break;
                case TextureFormat.RFloat:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 4), c.r); break;
                case TextureFormat.RGFloat:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 4), c.r);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 4, 4), c.g); break;
                case TextureFormat.RGBAFloat:
                    BitConverter.TryWriteBytes(new Span<byte>(d, o, 4), c.r);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 4, 4), c.g);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 8, 4), c.b);
                    BitConverter.TryWriteBytes(new Span<byte>(d, o + 12, 4), c.a); break;
                case TextureFormat.RGB565:
                case TextureFormat.ARGB4444:
                case TextureFormat.RGBA4444:
                    {
                        int r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b), a = ToByte(c.a);
                        ushort v = m_format == TextureFormat.RGB565
                            ? (ushort)(((r >> 3) << 11) | ((g >> 2) << 5) | (b >> 3))
                            : m_format == TextureFormat.ARGB4444
                                ? (ushort)(((a >> 4) << 12) | ((r >> 4) << 8) | ((g >> 4) << 4) | (b >> 4))
                                : (ushort)(((r >> 4) << 12) | ((g >> 4) << 8) | ((b >> 4) << 4) | (a >> 4));
                        BitConverter.TryWriteBytes(new Span<byte>(d, o, 2), v);
                        break;
                    }
                default:
                    d[o] = ToByte(c.r); d[o + 1] = ToByte(c.g); d[o + 2] = ToByte(c.b); d[o + 3] = ToByte(c.a); break;
            }
        }

        private Color ReadPixel(byte[] d, int o)
        {
            switch (m_format)
            {
                case TextureFormat.Alpha8:
                    return new Color(0f, 0f, 0f, d[o] / 255f);
                case TextureFormat.R8:
                    return new Color(d[o] / 255f, 0f, 0f, 1f);
                case TextureFormat.RGB24:
                    return new Color(d[o] / 255f, d[o + 1] / 255f, d[o + 2] / 255f, 1f);
                case TextureFormat.ARGB32:
                    return new Color(d[o + 1] / 255f, d[o + 2] / 255f, d[o + 3] / 255f, d[o] / 255f);
                case TextureFormat.BGRA32:
                    return new Color(d[o + 2] / 255f, d[o + 1] / 255f, d[o] / 255f, d[o + 3] / 255f);
                case TextureFormat.R16:
                    return new Color(BitConverter.ToUInt16(d, o) / 65535f, 0f, 0f, 1f);
                case TextureFormat.RHalf:
                    return new Color((float)BitConverter.ToHalf(d, o), 0f, 0f, 1f);
                case TextureFormat.RGHalf:
                    return new Color((float)BitConverter.ToHalf(d, o), (float)BitConverter.ToHalf(d, o + 2), 0f, 1f);
                case TextureFormat.RGBAHalf:
                    return new Color((float)BitConverter.ToHalf(d, o), (float)BitConverter.ToHalf(d, o + 2), (float)BitConverter.ToHalf(d, o + 4), (float)BitConverter.ToHalf(d, o + 6));
                case TextureFormat.RFloat:
                    return new Color(BitConverter.ToSingle(d, o), 0f, 0f, 1f);
                case TextureFormat.RGFloat:
                    return new Color(BitConverter.ToSingle(d, o), BitConverter.ToSingle(d, o + 4), 0f, 1f);
                case TextureFormat.RGBAFloat:
                    return new Color(BitConverter.ToSingle(d, o), BitConverter.ToSingle(d, o + 4), BitConverter.ToSingle(d, o + 8), BitConverter.ToSingle(d, o + 12));
                case TextureFormat.RGB565:
                    {
                        int v = BitConverter.ToUInt16(d, o);
                        return new Color(((v >> 11) & 31) / 31f, ((v >> 5) & 63) / 63f, (v & 31) / 31f, 1f);
                    }
                case TextureFormat.ARGB4444:
                    {
                        int v = BitConverter.ToUInt16(d, o);
                        return new Color(((v >> 8) & 15) / 15f, ((v >> 4) & 15) / 15f, (v & 15) / 15f, ((v >> 12) & 15) / 15f);
                    }
                case TextureFormat.RGBA4444:
                    {
                        int v = BitConverter.ToUInt16(d, o);
                        return new Color(((v >> 12) & 15) / 15f, ((v >> 8) & 15) / 15f, ((v >> 4) & 15) / 15f, (v & 15) / 15f);
                    }
                default:
                    return new Color(d[o] / 255f, d[o + 1] / 255f, d[o + 2] / 255f, d[o + 3] / 255f);
            }
        }

        /// <summary>Decodes a PNG or JPG (anything StbImageSharp reads) into this texture; false if the data is not an image.</summary>
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0)
                return false;
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                // A failed decode leaves this texture as it was here; Unity replaces it with a
                // small question-mark image.
                return false;
            }
            if (image == null || image.Data == null)
                return false;
            bool hasAlpha = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
            m_readable = true;
            Allocate(image.Width, image.Height, hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, m_mipChain);
            byte[] src = image.Data;
            for (int y = 0; y < m_height; y++)
            {
                // stb rows run top-down; the engine's run bottom-up.
                int srcRow = (m_height - 1 - y) * m_width * 4;
                for (int x = 0; x < m_width; x++)
                {
                    int o = srcRow + x * 4;
                    m_pixels[y * m_width + x] = new Color(src[o] / 255f, src[o + 1] / 255f, src[o + 2] / 255f, hasAlpha ? src[o + 3] / 255f : 1f);
                }
            }
            if (markNonReadable)
                m_readable = false;
            return true;
        }

        private byte[] TopDownBytes(int comps)
        {
            byte[] bytes = new byte[m_width * m_height * comps];
            for (int y = 0; y < m_height; y++)
            {
                int row = (m_height - 1 - y) * m_width * comps;
                for (int x = 0; x < m_width; x++)
                {
                    Color c = m_pixels[y * m_width + x];
                    int o = row + x * comps;
                    bytes[o] = ToByte(c.r);
                    bytes[o + 1] = ToByte(c.g);
                    bytes[o + 2] = ToByte(c.b);
                    if (comps == 4)
                        bytes[o + 3] = ToByte(c.a);
                }
            }
            return bytes;
        }

        private bool HasAlphaChannel()
        {
            switch (m_format)
            {
                case TextureFormat.RGB24:
                case TextureFormat.RGB565:
                case TextureFormat.DXT1:
                case TextureFormat.R8:
                case TextureFormat.R16:
                case TextureFormat.RHalf:
                case TextureFormat.RFloat:
                case TextureFormat.RGHalf:
                case TextureFormat.RGFloat:
                    return false;
                default:
                    return true;
            }
        }

        public byte[] EncodeToPNG()
        {
            CheckReadable();
            if (m_width == 0 || m_height == 0)
                return null;
            int comps = HasAlphaChannel() ? 4 : 3;
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(comps), m_width, m_height,
                    comps == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            CheckReadable();
            if (m_width == 0 || m_height == 0)
                return null;
            quality = Math.Clamp(quality, 1, 100);
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(3), m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }
    }
}
