using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering.PostProcessing;
using ModSystem;
using System.IO;
using ModSystem.Logic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class BoardMod : PummelMod
{
    public override PummelModType ModType => PummelModType.Board;
    public override string FolderName => "Boards";
    public override string SceneRootName => "BoardWorld";
    
    private BoardModSettings m_modSettings;
    private readonly MapDetails m_mapDetails = ScriptableObject.CreateInstance<MapDetails>();
    
    public BoardMod(string path, ModLoadType loadType) : base(path, loadType)
    {
        m_metaData.ModType = (int)ModType;

        PopulateMapDetails();

        m_modSettings = new BoardModSettings(this, m_mapDetails, loadType);
    }

    private void PopulateMapDetails()
    {
        m_mapDetails.mapName = GetModName();
        m_mapDetails.description = "A board mod.";
        m_mapDetails.isWorkshop = true;
        m_mapDetails.mapExtents = new Rect(-20f, -20f, 40f, 40f);
        m_mapDetails.publishedFileId = workshopItem.publishedFileId;
    }

    public override ModSettings GetModSettings()
    {
        return m_modSettings;
    }

    public MapDetails GetMapDetails()
    {
        return m_mapDetails;
    }

    public override void RenameMod(string newName)
    {
        base.RenameMod(newName);
        m_mapDetails.mapName = newName;
        ModDataReaderWriter.SaveMapDetails(FullDataFolder, m_mapDetails);
    }

    public override ModLoadResult LoadModSpecificData()
    {
        LoadMapDetails(IsBackgroundInit);

        if (File.Exists(ModSettingsFile))
        {
            if (ModDataReaderWriter.LoadObjectFromJson(ModSettingsFile, out m_modSettings) == ModLoadResult.Success)
            {
                m_modSettings.SetMapDetails(m_mapDetails);
                m_modSettings.SetMod(this);
                
                if (!IsBackgroundInit)
                {
                    m_modSettings.SetupLightingWidget();
                    m_modSettings.SetupPostProcessingWidget();
                }
                
                if (!IsRunTime)
                {
                    ModBoardSpace.UpdateAllSpaces();
                }

                ModBoardSpace.ClearSpaces();

                return ModLoadResult.Success;
            }

            Debug.LogError("Loading Board Mod data failed");
        }

        m_modSettings = new BoardModSettings(this, m_mapDetails, loadType);
        return ModLoadResult.Success;
    }

    public override void SaveModSpecificData()
    {
        if (!m_modSettings.UseCustomBoardSize)
        {
            m_mapDetails.mapExtents = CalculateBoardSize();
        }

        ModDataReaderWriter.SaveMapDetails(FullDataFolder, m_mapDetails);
        ModDataReaderWriter.SaveObjectToJson(ModSettingsFile, m_modSettings);
    }

    private void LoadMapDetails(bool onlyBasicData = false)
    {
        ModDataReaderWriter.LoadMapDetails(FullDataFolder, m_mapDetails, onlyBasicData);

        m_mapDetails.isWorkshop = true;
        m_mapDetails.publishedFileId = workshopItem.publishedFileId;
        m_mapDetails.isInternalMod = workshopItem.isInternal;
    }

    public override SerializableGuid GetPreviewImageGuid()
    {
        if (m_mapDetails != null)
        {
            return m_mapDetails.previewImageGuid;
        }

        Debug.LogError("Can't get the preview image GUID since the minigame definition hasn't been loaded.");
        return SerializableGuid.Empty;
    }

    protected override void SetPreviewImage(Texture2D texture)
    {
        m_mapDetails.previewImage = texture;
    }
    
    public override void OnRuntimeLoadSuccessful()
    {
        base.OnRuntimeLoadSuccessful();
        m_modSettings.CustomSpaceSettings.GetPrefabs();
        ModBoardSpace.UpdateAllSpaces();
    }

    public override void OnEditorPlay()
    {
        GameManager.OpenScene("WorkshopMap_Scene");
    }

    public override void RuntimeAddToGameManager()
    {
        GameManager.AddMap(m_mapDetails);
    }

    public override void RuntimeRemoveFromGameManager()
    {
        GameManager.RemoveMap(m_mapDetails);
    }

    private Rect CalculateBoardSize()
    {
        BoardNode[] nodes = EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<BoardNode>();

        if (nodes.Length == 0)
        {
            return new Rect();
        }

        Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 max = new Vector2(float.MinValue, float.MinValue);

        foreach(BoardNode node in nodes)
        {
            min.x = Mathf.Min(node.transform.position.x, min.x);
            min.y = Mathf.Min(node.transform.position.z, min.y);

            max.x = Mathf.Max(node.transform.position.x, max.x);
            max.y = Mathf.Max(node.transform.position.z, max.y);
        }

        float sizeXToAdd = 3f;
        float sizeYToAdd = 9f;
        float sizeX = max.x - min.x + sizeXToAdd;
        float sizeY = max.y - min.y + sizeYToAdd;

        return new Rect(min.x - sizeXToAdd / 2, min.y - sizeYToAdd / 2, sizeX, sizeY);
    }

    public override void Close(bool doGarbageCollection = true)
    {
        base.Close(doGarbageCollection);

        Debug.LogWarning("Closing a board mod.");

        m_modSettings = null;
        Object.Destroy(m_mapDetails);
    }


    public override void ClearAudioReferences()
    {
        base.ClearAudioReferences();

        m_mapDetails.ambience = null;
        m_mapDetails.music = null;
    }
}
