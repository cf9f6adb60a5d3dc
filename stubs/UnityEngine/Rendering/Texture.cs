// Stand-in for UnityEngine's Texture (the engine is not here).
using System;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        protected Texture()
        {
        }

        public virtual int width
        {
            get => m_width;
            set => m_width = value;
        }

        public virtual int height
        {
            get => m_height;
            set => m_height = value;
        }

        public virtual bool isReadable => true;

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }

        public virtual int mipmapCount => 1;

        public Vector2 texelSize => new Vector2(m_width > 0 ? 1f / m_width : 0f, m_height > 0 ? 1f / m_height : 0f);

        /// <summary>A stable handle per texture (there is no GPU here): its instance id.</summary>
        public IntPtr GetNativeTexturePtr()
        {
            return new IntPtr(GetInstanceID());
        }
    }
}
