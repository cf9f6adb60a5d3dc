/*
 * Serializable copy of a map's MapDetails. ExtractMapDetailsData swaps the editor's object
 * references (preview image, 13 space prefab overrides, music, ambience) for asset guids, using
 * SerializableGuid.Empty when an object has no asset. PopulateMapDetailsData resolves the guids
 * back; it can skip the audio when onlyBasicData is set, and otherwise sets the audio inside a
 * main-thread callback.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class SerializableMapDetails
{
    public string MapName = "Default";
    public string SceneName = "Default_Scene";
    public string Description = "Default Description";
    /// <summary>
    /// The default extents span -50 to 50 on both axes: x and y give the corner, and width and
    /// height are 100.
    /// </summary>
    public Rect MapExtents = new Rect(-50f, -50f, 100f, 100f);
    public SerializableGuid PreviewImageGuid = SerializableGuid.Empty;

    public bool OverrideSpacePrefabs;
    /// <summary>
    /// Both space arrays hold 13 entries, one for each index of spacePrefabOverrides.
    /// </summary>
    public bool[] OverrideSpace = new bool[13];
    public SerializableGuid[] SpacePrefabOverrideGuids = new SerializableGuid[13];
    public SerializableGuid MusicGuid = SerializableGuid.Empty;
    public float MusicVol;
    public SerializableGuid AmbienceGuid = SerializableGuid.Empty;
    public float AmbienceVol;
    public bool SupportsWeaponCache = true;
    public bool UseCustomChestShuffleLocation;
    public Vector3 ChestShuffleLocation;
    public int DefaultGoalChestCount = 1;

    public void ExtractMapDetailsData(MapDetails mapDetails)
    {
        this.MapName = mapDetails.mapName;
        this.SceneName = mapDetails.sceneName;
        this.Description = mapDetails.description;
        this.MapExtents = mapDetails.mapExtents;

        ModAsset previewTexAsset = EditorSystem.Instance.GetAssetWithObject(mapDetails.previewImage);
        this.PreviewImageGuid = previewTexAsset == null ? SerializableGuid.Empty : previewTexAsset.guid;
            
        this.OverrideSpacePrefabs = mapDetails.overrideSpacePrefabs;
        // The array is assigned rather than copied, so this object and mapDetails refer to the
        // same bool array.
        this.OverrideSpace = mapDetails.overrideSpace;
        
        // A fresh 13-entry array is built here. spacePrefabOverrides must have at most 13 entries
        // or the indexing throws, and a shorter list leaves the remaining entries at their
        // default.
        SerializableGuid[] newSpacePrefabOverrideGuids = new SerializableGuid[13];
        for (int i = 0; i < mapDetails.spacePrefabOverrides.Length; i++)
        {
            ModAsset prefabOverrideAsset = EditorSystem.Instance.GetAssetWithObject(mapDetails.spacePrefabOverrides[i]);
            // An override with no editor asset is stored as SerializableGuid.Empty, which keeps
            // the indexes aligned.
            newSpacePrefabOverrideGuids[i] = prefabOverrideAsset == null ? SerializableGuid.Empty : prefabOverrideAsset.guid;
        }
        this.SpacePrefabOverrideGuids = newSpacePrefabOverrideGuids;

        ModAsset musicAsset = EditorSystem.Instance.GetAssetWithObject(mapDetails.music);
        this.MusicGuid = musicAsset == null ? SerializableGuid.Empty : musicAsset.guid;
        this.MusicVol = mapDetails.musicVol;

        ModAsset ambienceAsset = EditorSystem.Instance.GetAssetWithObject(mapDetails.ambience);
        this.AmbienceGuid = ambienceAsset == null ? SerializableGuid.Empty : ambienceAsset.guid;
        this.AmbienceVol = mapDetails.ambienceVol;

        this.SupportsWeaponCache = mapDetails.supportsWeaponCache;
        this.UseCustomChestShuffleLocation = mapDetails.useCustomChestShuffleLocation;
        this.ChestShuffleLocation = mapDetails.chestShuffleLocation;
        this.DefaultGoalChestCount = mapDetails.defaultGoalChestCount;
    }

    public void PopulateMapDetailsData(MapDetails mapDetails, bool onlyBasicData = false)
    {
        mapDetails.mapName = MapName;
        mapDetails.sceneName = SceneName;
        mapDetails.description = Description;
        mapDetails.mapExtents = MapExtents;
        // Both the preview guid and the resolved texture are set, and an unknown guid gives a null
        // texture.
        mapDetails.previewImageGuid = PreviewImageGuid;

        var previewImageAsset = WorkshopController.Instance.GetAssetWithGuid(PreviewImageGuid);
        mapDetails.previewImage = previewImageAsset == null ? null : (Texture2D)previewImageAsset.unityObjectAddressable;

        mapDetails.overrideSpacePrefabs = this.OverrideSpacePrefabs;
        mapDetails.overrideSpace = this.OverrideSpace;
        // The loop is driven by the length of mapDetails.spacePrefabOverrides, so
        // SpacePrefabOverrideGuids must be at least that long.
        for (int i = 0; i < mapDetails.spacePrefabOverrides.Length; i++)
        {
            var prefabAsset = ModDataReaderWriter.LoadGameObjectFromGUID(SpacePrefabOverrideGuids[i]);
            mapDetails.spacePrefabOverrides[i] = prefabAsset;
        }

        // When onlyBasicData is true, the music, the ambience and their volumes on mapDetails are
        // left as they were.
        if (!onlyBasicData)
        {
            // The audio lookups and assignments run inside a GameManager.RunOnMainThread callback
            // that captures this object and mapDetails, while the fields after this block are set
            // directly.
            GameManager.RunOnMainThread(() =>
            {
                var musicAsset = WorkshopController.Instance.GetAssetWithGuid(MusicGuid);
                mapDetails.music = musicAsset == null ? null : (AudioClip)musicAsset.unityObjectAddressable;
                mapDetails.musicVol = this.MusicVol;

                var ambienceAsset = WorkshopController.Instance.GetAssetWithGuid(AmbienceGuid);
                mapDetails.ambience = ambienceAsset == null ? null : (AudioClip)ambienceAsset.unityObjectAddressable;
                mapDetails.ambienceVol = this.AmbienceVol;
            });
        }

        mapDetails.supportsWeaponCache = SupportsWeaponCache;
        mapDetails.useCustomChestShuffleLocation = this.UseCustomChestShuffleLocation;
        mapDetails.chestShuffleLocation = this.ChestShuffleLocation;
        mapDetails.defaultGoalChestCount = this.DefaultGoalChestCount;
    }
}
