using UnityEngine;

/// <summary>
/// The details of one board map: its name, scene, extents, preview, audio, space overrides and
/// goal settings. Board mods fill it from their MapDetails.json.
/// </summary>
public class MapDetails : ScriptableObject
{
    public string mapName = "Default";
    public string sceneName = "Default_Scene";
    public string description = "Default Description";
    public Rect mapExtents = new Rect(-50f, -50f, 100f, 100f);

    public Texture2D previewImage;
    public SerializableGuid previewImageGuid = SerializableGuid.Empty;

    /// <summary>
    /// One entry for each of the 13 space kinds.
    /// </summary>
    public bool overrideSpacePrefabs;
    public bool[] overrideSpace = new bool[13];
    public GameObject[] spacePrefabOverrides = new GameObject[13];

    public AudioClip music;
    public float musicVol = 1f;
    public AudioClip ambience;
    public float ambienceVol = 1f;

    public bool supportsWeaponCache = true;
    public bool useCustomChestShuffleLocation;
    public Vector3 chestShuffleLocation;
    public int defaultGoalChestCount = 1;

    public bool isWorkshop;
    public bool isInternalMod;
    public ulong publishedFileId;

    /// <summary>
    /// True for a map that came from the workshop and is not one of the game's built-in mods.
    /// </summary>
    public bool IsWorkshopNotInternal => isWorkshop && !isInternalMod;
}
