using System.Collections.Generic;
using ModSystem;
using TMPro;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[DisallowMultipleComponent]
[ModWikiPageURL("https://workshop.example/wiki/Text_Component")]
[ModSerialized(typeof(TextMeshPro), "Text", "\uF893", true, ModBehaviourLoadPriority.Default,
    ComponentIconColor.White, "Rendering",
    PummelModTypeFlags.All, false)]
[ModCustomInspector(typeof(ModTextInspector))]
[ModCustomGizmo(typeof(ModTextGizmo), true, false)]
[ModAPI]
public class ModText : ModRenderer
{
    [ModIgnore]
    private TextMeshPro m_textMesh
    {
        get => (TextMeshPro) Component;
        set => Component = value;
    }

    protected override void SetState(bool state)
    {
        base.SetState(state);
        if (m_textMesh != null)
        {
            m_textMesh.enabled = state;
        }
    }

    [SerializeField] private string m_text = "Hello!";
    [SerializeField] private Color m_color = Color.white;
    [SerializeField] private ModTextFont m_font;
    [SerializeField] private float m_fontSize = 5f;
    [SerializeField] private HorizontalAlignmentOptions m_horizontalAlignment = HorizontalAlignmentOptions.Center;
    [SerializeField] private Vector2 m_size = new Vector2(5f, 5f);
    [SerializeField] private FontStyles m_fontStyle;
    [SerializeField] private bool m_outline = true;
    [SerializeField] private float m_outlineThickness = 0.2f;

    [SerializeField] private Color m_outlineColor = Color.black;

    [SerializeField] private bool m_shadow = true;
    [SerializeField] private Color m_shadowColor = new Color(0f, 0f, 0f, 0.25f);
    [SerializeField] private float m_shadowOffsetX = 1f;
    [SerializeField] private float m_shadowOffsetY = -1f;
    [SerializeField] private float m_shadowSoftness = 0f;
    
    public string Text
    {
        get => m_text;
        set => m_text = value;
    }

    public ModTextFont Font
    {
        get => m_font;
        set => m_font = value;
    }

    public Color Color
    {
        get => m_color;
        set => m_color = value;
    }

    public float FontSize
    {
        get => m_fontSize;
        set => m_fontSize = value;
    }

    public HorizontalAlignmentOptions HorizontalAlignment
    {
        get => m_horizontalAlignment;
        set => m_horizontalAlignment = value;
    }

    public Vector2 Size
    {
        get => m_size;
        set => m_size = value;
    }

    public FontStyles FontStyles
    {
        get => m_fontStyle;
        set => m_fontStyle = value;
    }

    public bool Outline
    {
        get => m_outline;
        set => m_outline = value;
    }

    public float OutlineThickness
    {
        get => m_outlineThickness;
        set => m_outlineThickness = value;
    }

    public Color OutlineColor
    {
        get => m_outlineColor;
        set => m_outlineColor = value;
    }

    public bool Shadow
    {
        get => m_shadow;
        set => m_shadow = value;
    }

    public Color ShadowColor
    {
        get => m_shadowColor;
        set => m_shadowColor = value;
    }

    public float ShadowOffsetX
    {
        get => m_shadowOffsetX;
        set => m_shadowOffsetX = value;
    }

    public float ShadowOffsetY
    {
        get => m_shadowOffsetY;
        set => m_shadowOffsetY = value;
    }

    public float ShadowSoftness
    {
        get => m_shadowSoftness;
        set => m_shadowSoftness = value;
    }


    public override void SetupComponents()
    {
        m_textMesh = gameObject.GetOrAddComponent<TextMeshPro>();
    }
    
    protected override void Start()
    {
        ApplySettings();
    }

    private Material m_customMaterial;
    
    private ModTextFont m_lastFont = (ModTextFont)int.MaxValue;

    public void ApplySettings(bool onFirstLoad = false)
    {
        if (m_textMesh == null)
        {
            return;
        }

        m_textMesh.fontSize = m_fontSize;
        m_textMesh.horizontalAlignment = m_horizontalAlignment;
        m_textMesh.verticalAlignment = VerticalAlignmentOptions.Middle;
        m_textMesh.rectTransform.sizeDelta = m_size;
        m_textMesh.fontStyle = m_fontStyle;

        if (!onFirstLoad)
        {
            if (ValidateTextForFont(ref m_text))
            {
                m_textMesh.font = GetFont(m_font);
                m_textMesh.text = m_text;
            }
    
            if (m_lastFont != m_font)
            {
                if (m_customMaterial != null)
                {
                    Destroy(m_customMaterial);
                    m_customMaterial = null;
                }
    
                m_customMaterial = new Material(m_textMesh.fontSharedMaterial);
                m_textMesh.fontSharedMaterial = m_customMaterial;
                m_lastFont = m_font;
            }
            
            if (m_customMaterial != null)
            {
                m_customMaterial.SetColor("_FaceColor", m_color);
    
                if (m_outline)
                {
                    m_customMaterial.EnableKeyword("OUTLINE_ON");
                    m_customMaterial.SetColor("_OutlineColor", m_outlineColor);
                    m_customMaterial.SetFloat("_OutlineWidth", m_outlineThickness);
                }
                else
                {
                    m_customMaterial.DisableKeyword("OUTLINE_ON");
                }
    
                if (m_shadow)
                {
                    m_customMaterial.EnableKeyword("UNDERLAY_ON");
                    m_customMaterial.SetColor("_UnderlayColor", m_shadowColor);
                    m_customMaterial.SetFloat("_UnderlayOffsetX", m_shadowOffsetX);
                    m_customMaterial.SetFloat("_UnderlayOffsetY", m_shadowOffsetY);
                    m_customMaterial.SetFloat("_UnderlaySoftness", m_shadowSoftness);
                }
                else
                {
                    m_customMaterial.DisableKeyword("UNDERLAY_ON");
                }
            }
    
            m_textMesh.UpdateMeshPadding();
        }

        if (string.IsNullOrEmpty(m_text))
        {
            UpdateClickableCollider(ModClickableColliderType.None);
            return;
        }
        
        List<MeshFilter> meshFilters = new List<MeshFilter>(GetComponentsInChildren<MeshFilter>());
        for (int i = meshFilters.Count - 1; i >= 0; i--)
        {
            var mf = meshFilters[i];
            if (mf.sharedMesh != null)
            {
                mf.sharedMesh.RecalculateBounds();
                if (mf.sharedMesh.vertexCount <= 0 || mf.sharedMesh.bounds.size.sqrMagnitude < 0.1f)
                {
                    meshFilters.RemoveAt(i);
                }
            }
        }
        
        bool valid = !(meshFilters == null || meshFilters.Count == 0);

        if (!valid)
        {
            UpdateClickableCollider(ModClickableColliderType.None);
            return;
        }
        
        
        UpdateClickableCollider(ModClickableColliderType.Mesh, meshFilters);
    }
    private bool ValidateTextForFont(ref string text)
    {
        if (m_textMesh == null || m_textMesh.font == null)
        {
            return false;
        }
        return true;
    }

    private static Dictionary<ModTextFont, TMP_FontAsset> m_loadedFonts = new Dictionary<ModTextFont, TMP_FontAsset>();

    private static readonly string[] m_fontFiles = new[]
    {
        "Fonts/FontAssets/NotoSans_Default_Medium SDF",
        "Fonts/FontAssets/Creepster-Regular SDF",
        "Fonts/FontAssets/PressStart2P-Regular SDF",
        "Fonts/FontAssets/Bangers-Regular SDF"
    };

    private static TMP_FontAsset GetFont(ModTextFont font)
    {
        return m_loadedFonts[font];
    }
    
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void LoadAllFonts()
    {
        for (int i = 0; i < m_fontFiles.Length; i++)
        {
            m_loadedFonts.Add((ModTextFont) i, UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<TMP_FontAsset>(m_fontFiles[i]).WaitForCompletion());
        }
    }
    
    public override void OnDestroy()
    {
        if (m_customMaterial != null)
        {
            Destroy(m_customMaterial);
        }
        
        var r = m_textMesh.renderer;
        var m = m_textMesh.meshFilter;
        base.OnDestroy();
        if (r != null)
        {
            Destroy(r);
        }

        if (m != null)
        {
            Destroy(m);
        }

    }
}
