/*
 * An external texture asset that keeps its texture's import settings (compression, filtering and
 * wrap mode) serialized with the asset and lets the inspector edit them. The texture itself is
 * held in the base class's addressable object and exposed here as a Texture2D.
 */
using System;
using UnityEngine;

[Serializable]
public class PummelTexture : ModAssetExternal
{
    [SerializeField] private PummelTextureCompression m_compression;
    [SerializeField] private FilterMode               m_filter;
    [SerializeField] private TextureWrapMode          m_wrapMode;

    public Texture2D UnityTexture
    {
        // This is an explicit cast: a stored object that is not a Texture2D throws, while null
        // passes through.
        get => (Texture2D) unityObjectAddressable;
        set => unityObjectAddressable = value;
    }

    public PummelTexture()
    {
        UnityTexture = null;
        m_filter     = FilterMode.Bilinear;
        m_wrapMode   = TextureWrapMode.Repeat;
        m_compression = PummelTextureCompression.Normal;
    }

    public override void DrawInspector()
    {
        base.DrawInspector();
        // UnityTexture must already be assigned, since its size is read here.
        ImGui.Text($"Image resolution: {UnityTexture.width}x{UnityTexture.height} px");

        ImGui.Separator();

        // Each enum round-trips through its int value, and the returned value replaces the field
        // on every draw.
        m_compression = (PummelTextureCompression) ModEditorGui.InputEnum("Texture Compression",
                                                                          typeof(PummelTextureCompression),
                                                                          (int) m_compression);

        m_filter = (FilterMode) ModEditorGui.InputEnum("Filter Mode", typeof(FilterMode), (int) m_filter);
        m_wrapMode = (TextureWrapMode) ModEditorGui.InputEnum("Wrap Mode", typeof(TextureWrapMode), (int) m_wrapMode);
    }

    public FilterMode GetFilterMode()
    {
        return m_filter;
    }

    public TextureWrapMode GetWrapMode()
    {
        return m_wrapMode;
    }

    public PummelTextureCompression GetCompression()
    {
        return m_compression;
    }
}
