using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flat fields for the mod metadata file; bump MetaDataVersion when a field is added so older files
/// can be told apart.
/// </summary>
[Serializable]
public class ModMetaData
{
    /// <summary>
    /// Used for updating the data in the file metadata file.
    /// Increment by one when new data is added.
    /// </summary>
    public int MetaDataVersion = 1;
    public int ModVersion;
    public int ModCreatedVersion;
    public string Name;
    public int ModType;
    public string LastModified;

    // Mod theme data
    public string SelectedLightingPreset;
    public string SelectedPostProcessingPreset;

    public bool IsUnlocked;
}

/// <summary>
/// Basic reference to the mod content.
/// </summary>
[Serializable]
public class ModWorkshopItem
{
    /// <summary>
    /// Used for updating the mod data from a previous version.
    /// </summary>
    public byte Version;

    /// <summary>
    /// Marks an item with no real workshop ID yet; an ID still equal to this has not been
    /// published.
    /// </summary>
    public static readonly ulong DefaultWorkshopID = 256;

    public string description = "";
    /// <summary>
    /// Language in which the description is written
    /// </summary>
    public string language = "english";
    
    /// <summary>
    /// Metadata used to give special functions to the mod without programing it in the game's source.
    /// </summary>
    public string metaData = "";

    /// <summary>
    /// Every mod gets assigned a Steam workshop item ID.
    /// </summary>
    public ulong publishedFileId = DefaultWorkshopID;

    /// <summary>
    /// Human readable description (change note) when an update to the workshop item has been made.
    /// </summary>
    [NonSerialized]
    public string changeNote = "";

    public string title;

    public ERemoteStoragePublishedFileVisibility visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
    public List<string> tags = new List<string>();

    public List<WorkshopPreviewFile> previewFiles = new List<WorkshopPreviewFile>();

    /// <summary>
    /// Workshop Content Wrapper guid for the preview image
    /// </summary>
    public SerializableGuid previewImageGuid = SerializableGuid.Empty;

    /// <summary>
    /// Is the item internal to the game
    /// </summary>
    public bool isInternal = false;

    private Texture2D m_previewImage;
    public Texture2D PreviewImage
    {
        // Each get goes through EditorSystem with the cached texture and the guid, and the result
        // replaces the cache.
        get => m_previewImage = EditorSystem.Instance.GetWrappedAsset<Texture2D>(m_previewImage, previewImageGuid);
        set
        {
            // The guid comes from wrapping the new texture, which is given along with the old one.
            previewImageGuid = EditorSystem.Instance.SetWrappedAsset(value, m_previewImage);
            m_previewImage = value;
        }
    }

    public ModWorkshopItem(string title)
    {
        this.title = title;
    }

    /// <summary>
    /// Parameterless for deserialization; title stays null until the data is read.
    /// </summary>
    public ModWorkshopItem()
    {
        // Deserialization
    }
}

[Serializable]
public class WorkshopPreviewFile
{
    public EItemPreviewType type;

    public string path;

    /// <summary>
    /// Generated guid for the preview image if flag to pack is set to true
    /// </summary>
    public SerializableGuid guid;

    private Texture2D m_tex;
    public Texture2D Tex
    {
        get => m_tex = EditorSystem.Instance.GetWrappedAsset<Texture2D>(m_tex, guid);
        set
        {
            guid = EditorSystem.Instance.SetWrappedAsset(value, m_tex);
            m_tex = value;
        }
    }

    public WorkshopPreviewFile(EItemPreviewType type, string path)
    {
        this.type = type;
        this.path = path;
    }

    /// <summary>
    /// Sets only the texture field; guid stays default until the Tex setter assigns one.
    /// </summary>
    public WorkshopPreviewFile(EItemPreviewType type, Texture2D tex)
    {
        this.type = type;
        m_tex = tex;
    }
}
