// Stand-in for TextMeshPro's TMP_Text (the package is not here). Nothing is drawn; text and settings are kept.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected HorizontalAlignmentOptions m_HorizontalAlignment = HorizontalAlignmentOptions.Left;
        [SerializeField] protected VerticalAlignmentOptions m_VerticalAlignment = VerticalAlignmentOptions.Top;

        private Material m_fontMaterial;
        private TMP_TextInfo m_textInfo;
        private string m_textInfoSource;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set
            {
                m_fontAsset = value;
                // As the package does, a new font brings its own material.
                if (value != null && value.material != null && value.material != m_sharedMaterial)
                {
                    m_sharedMaterial = value.material;
                    m_fontMaterial = null;
                }
            }
        }

        // The material shared by every text using the font; a blank one when the font gives none.
        public virtual Material fontSharedMaterial
        {
            get
            {
                if (m_sharedMaterial == null)
                {
                    if (m_fontAsset != null && m_fontAsset.material != null)
                        m_sharedMaterial = m_fontAsset.material;
                    else
                        m_sharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                }
                return m_sharedMaterial;
            }
            set { m_sharedMaterial = value; }
        }

        // This text's own copy of the shared material, made on first use, so that changing it touches no other text.
        public virtual Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                    m_fontMaterial = new Material(fontSharedMaterial);
                return m_fontMaterial;
            }
            set { m_fontMaterial = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        public HorizontalAlignmentOptions horizontalAlignment
        {
            get { return m_HorizontalAlignment; }
            set { m_HorizontalAlignment = value; }
        }

        public VerticalAlignmentOptions verticalAlignment
        {
            get { return m_VerticalAlignment; }
            set { m_VerticalAlignment = value; }
        }

        // The layout of the characters; here one quad per character of the text, laid out nowhere.
        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null || m_textInfoSource != m_text)
                {
                    m_textInfo = TMP_TextInfo.FromText(m_text);
                    m_textInfoSource = m_text;
                }
                return m_textInfo;
            }
        }

        // Would upload the changed vertex streams to the mesh; nothing is drawn here.
        public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
        }

        // Would recompute the padding the material needs; nothing is drawn here.
        public virtual void UpdateMeshPadding()
        {
        }
    }
}
