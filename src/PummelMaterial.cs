/*
 * Stores a Unity Material as a mod asset by packing its shader property values, keywords, and main
 * texture scale and offset into a versioned binary blob. Serialize walks the current shader's
 * properties, writes that blob into m_shaderData and the shader's name into m_shaderName, then
 * defers to the base serializer. Load does the reverse. It finds the shader by name among the
 * workshop Shader assets, falling back to Standard, and rebuilds the Material when the shader
 * differs. It then replays the stored values onto the Material. Keyword updates and inspector
 * drawing are dispatched by shader name to per-shader inspector classes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

[Serializable]
public class PummelMaterial : ModAssetExternal
{
    /// <summary>
    /// Written into every blob. Load reads the minor number to choose the layout: version 0 stores
    /// a property ID for each property, and version 2 or later appends texture scale and offset.
    /// </summary>
    private static readonly byte MAJOR_VERSION = 0;
    private static readonly byte MINOR_VERSION = 2;

    /// <summary>
    /// Blob produced by Serialize and consumed by Load. Load wraps it in a MemoryStream, so it must
    /// be filled first.
    /// </summary>
    [SerializeField]
    private byte[] m_shaderData;

    public Material UnityMaterial
    {
        get => (Material)unityObjectAddressable;
        set => unityObjectAddressable = value;
    }

    /// <summary>
    /// Shader name saved with the asset and looked up again by Load. This default is also the
    /// shader the FileInfo constructor uses.
    /// </summary>
    [SerializeField]
    private string m_shaderName = "Standard Decal Receiver";

    public PummelMaterial()
    {

    }

    public PummelMaterial(FileInfo sourceFile) : base(sourceFile)
    {
        UnityMaterial = new Material(Shader.Find(m_shaderName));
        // HideAndDontSave keeps this runtime Material out of the hierarchy and out of Unity's
        // scene saving.
        UnityMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    public void SetShader(Shader shader)
    {
        UnityMaterial.shader = shader;
    }

    public override void Save()
    {
        // FileMode.Create overwrites filePath with a file that holds only the tag string, before
        // base.Save runs.
        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.Create)))
        {
            writer.Write("PMAT");
        }
        base.Save();
    }

    public override byte[] Serialize()
    {
        // Save material data
        using (MemoryStream ms = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                // Blob layout, in this order: the tag string, a major byte, a minor byte and an
                // Int32 property count. Each property then adds its name, a type byte and its
                // value. After that come an Int32 keyword count, each keyword, and the main
                // texture scale and offset. Load reads the fields back in exactly this order.
                writer.Write("PMAT");
                writer.Write(MAJOR_VERSION);
                writer.Write(MINOR_VERSION);

                var propCount = UnityMaterial.shader.GetPropertyCount();
                writer.Write(propCount);
                for (int i = 0; i < propCount; i++)
                {
                    string propName = UnityMaterial.shader.GetPropertyName(i);
                    int propID = UnityMaterial.shader.GetPropertyNameId(i);
                    var propType = UnityMaterial.shader.GetPropertyType(i);

                    writer.Write(propName);
                    // The type is written after the name. Load reads it back as a byte and casts
                    // it to ShaderPropertyType.
                    writer.Write((byte)propType);

                    // Property types with no case here write only their name and type. Load
                    // likewise reads no value for them, which keeps the stream aligned.
                    switch (propType)
                    {
                        case ShaderPropertyType.Color:
                            writer.Write(UnityMaterial.GetColor(propID));
                            break;
                        case ShaderPropertyType.Vector:
                            writer.Write(UnityMaterial.GetVector(propID));
                            break;
                        case ShaderPropertyType.Float:
                            writer.Write(UnityMaterial.GetFloat(propID));
                            break;
                        case ShaderPropertyType.Range:
                            writer.Write(UnityMaterial.GetFloat(propID));
                            break;
                        case ShaderPropertyType.Texture:
                            writer.WriteObject(UnityMaterial.GetTexture(propID));
                            break;
                    }
                }
                string[] keywords = UnityMaterial.shaderKeywords;
                writer.Write(keywords.Length);
                for (int i = 0; i < keywords.Length; i++)
                {
                    writer.Write(keywords[i]);
                }
                writer.Write(UnityMaterial.mainTextureScale);
                writer.Write(UnityMaterial.mainTextureOffset);
            }
            m_shaderData = ms.ToArray();
        }

        // The name is refreshed before base.Serialize, so the saved name matches the shader the
        // blob was written for.
        m_shaderName = UnityMaterial.shader.name;

        return base.Serialize();
    }

    /// <summary>
    /// Scans all workshop Shader assets linearly for an exact name match. It returns null when none
    /// matches or none has its object loaded.
    /// </summary>
    private Shader FindShader(string name)
    {
        foreach (var asset in WorkshopController.Instance.Assets.GetAllAssetsOfType<Shader>(null))
        {
            if (asset != null && asset.unityObjectAddressable != null)
            {
                var shader = (Shader)asset.unityObjectAddressable;
                if (shader.name == name)
                    return shader;
            }
        }
        return null;
    }

    public void Load()
    {
        // Lookup order: the workshop shader with the saved name, then the built-in Standard
        // shader.
        Shader shader = FindShader(m_shaderName);
        if (shader == null)
            shader = Shader.Find("Standard");

        // An existing Material is kept when its shader already has that name. Only a different
        // shader causes the Material to be destroyed and replaced.
        if (UnityMaterial == null || UnityMaterial.shader.name != shader.name)
        {
            if (UnityMaterial != null)
                UnityEngine.Object.Destroy(UnityMaterial);
            UnityMaterial = new Material(shader);
        }

        using (MemoryStream ms = new MemoryStream(m_shaderData))
        {
            using (BinaryReader reader = new BinaryReader(ms))
            {
                // Skip the "PMAT" tag.
                reader.ReadString();
                // The versions are read as bytes but held as ints for the comparisons below.
                int majorVersion = reader.ReadByte();
                int minorVersion = reader.ReadByte();

                int propCount;
                {
                    propCount = reader.ReadInt32();
                    for (int i = 0; i < propCount; i++)
                    {
                        string propName = reader.ReadString();
                        int propID = 0;
                        {
                            // Blobs with minor version 0 store an Int32 property ID right after
                            // the name, so an entry reads name, ID, type. In later blobs an entry
                            // reads name, type, and the ID comes from the target shader's property
                            // at the same index.
                            if (minorVersion <= 0)
                                propID = reader.ReadInt32();
                            else
                                propID = UnityMaterial.shader.GetPropertyNameId(i);
                        }
                        ShaderPropertyType propType = (ShaderPropertyType)reader.ReadByte();
                        switch (propType)
                        {
                            case ShaderPropertyType.Color:
                                {
                                    Color value = reader.ReadColor();
                                    UnityMaterial.SetColor(propID, value);
                                    break;
                                }
                            case ShaderPropertyType.Vector:
                                {
                                    Vector4 value = reader.ReadVector4();
                                    UnityMaterial.SetVector(propID, value);
                                    break;
                                }
                            case ShaderPropertyType.Float:
                                {
                                    float value = reader.ReadSingle();
                                    UnityMaterial.SetFloat(propID, value);
                                    break;
                                }
                            case ShaderPropertyType.Range:
                                {
                                    float value = reader.ReadSingle();
                                    UnityMaterial.SetFloat(propID, value);
                                    break;
                                }
                            case ShaderPropertyType.Texture:
                                {
                                    // Textures come back through ReadObject and are cast to
                                    // Texture2D.
                                    Texture2D value = (Texture2D)reader.ReadObject();
                                    UnityMaterial.SetTexture(propID, value);
                                    break;
                                }
                        }
                    }
                }
                {
                    int keywordCount = reader.ReadInt32();
                    for (int i = 0; i < keywordCount; i++)
                    {
                        string keyword = reader.ReadString();
                        // Saved keywords are only enabled here. None are disabled first, so a
                        // reused Material keeps any keywords it already had.
                        UnityMaterial.EnableKeyword(keyword);
                    }
                }
                // Scale and offset exist only from minor version 2 onward. Older blobs leave the
                // Material's current values unchanged.
                if (majorVersion >= 0 && minorVersion >= 2)
                {
                    UnityMaterial.mainTextureScale = reader.ReadVector2();
                    UnityMaterial.mainTextureOffset = reader.ReadVector2();
                }
            }
        }
        UpdateKeywords();
    }

    public void UpdateKeywords()
    {
        // The switch uses the saved m_shaderName, not the shader actually assigned. A material
        // that fell back to Standard therefore still dispatches on its saved name.
        switch (m_shaderName)
        {
            case "Standard":
            case "Standard Decal Receiver":
                StandardShaderInspector.UpdateKeywords(this);
                break;
            default:
                DefaultShaderInspector.UpdateKeywords(this);
                break;
        }
    }

    public override void DrawInspector()
    {
        base.DrawInspector();

        if (UnityMaterial == null)
            return;

        // Shader picker bound to the live Material.
        ModEditorGui.InputObject("Shader", "shader", typeof(Material), UnityMaterial.shader, UnityMaterial, AssetLocation.Internal);

        ImGui.Separator();

        // The inspector is chosen by the live shader's name, and unknown shaders get the default
        // inspector.
        switch (UnityMaterial.shader.name)
        {
            case "Standard":
            case "Standard Decal Receiver":
                StandardShaderInspector.DrawInspector(this);
                break;
            case "Custom/ModBoardSpaceShader":
                CustomBoardSpaceInspector.DrawInspector(this);
                break;
            case "Particles/Additive Intensify Mod":
                ParticleShaderInspector.DrawInspector(this);
                break;
            case "Legacy Shaders/Particles/Alpha Blended Mod":
                AlphaBlendedShaderInspector.DrawInspector(this);
                break;
            default:
                DefaultShaderInspector.DrawInspector(this);
                break;
        }
    }

    public override void Open()
    {
    }
}

public class TextureDummy
{
    public Texture2D tex;
}
