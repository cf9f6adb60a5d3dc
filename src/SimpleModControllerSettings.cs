using System;
using ModSystem;
using ModSystem.Logic;
using UnityEngine;
using UnityEngine.Serialization;
using static SimpleModController;

/// <summary>
/// Holds music and ambience by workshop asset GUID and caches the resolved clips; the GUIDs are
/// what get saved, the clips are looked up again after loading.
/// </summary>
[Serializable]
public class SimpleModControllerSettings : ISerializationCallbackReceiver
{
    /// <summary>
    /// The serialized version of the Music object. This ensures that when the mod saves, this
    /// will be updated to the most recent value of the boxed UnityEngine.Object field.
    /// </summary>
    [SerializeField]
    private SerializableGuid MusicGUID = (SerializableGuid)"13dbf0ac-803d-49d1-997f-0a559bd43061";

    /// <summary>
    /// The cached music clip object.
    /// </summary>
    [NonSerialized]
    private AudioClip m_musicClip;

    /// <summary>
    /// The serialized version of the Ambience object. This ensures that when the mod saves, this
    /// will be updated to the most recent value of the boxed UnityEngine.Object field.
    /// </summary>
    [SerializeField]
    private SerializableGuid AmbienceGUID = (SerializableGuid)"90abde3b-7f29-43ee-80c9-40ec418d5993";

    /// <summary>
    /// The cached ambience clip object.
    /// </summary>
    [NonSerialized]
    private AudioClip m_ambienceClip;

    /// <summary>
    /// (Simple) Mod Editor variable - How many rounds to play.
    /// </summary>
    public int NumberOfRounds              = 1;
    /// <summary>
    /// (Simple) Mod Editor variable - Duration of a round.
    /// </summary>
    public float RoundDuration             = 60;
    /// <summary>
    /// (Simple) Mod Editor variable - Points to win for <see cref="SimpleMinigameEndCondition.Points"/>.
    /// </summary>
    public int PointsToWin                 = 5;

    /// <summary>
    /// (Simple) Mod Editor variable - The main end-condition of the round, which determines what should trigger the round end.
    /// </summary>
    public SimpleMinigameEndCondition EndConditions = SimpleMinigameEndCondition.Timer;
    /// <summary>
    /// (Simple) Mod Editor variable - The player type.
    /// </summary>
    public SimpleModPlayerType ChosenPlayerType     = SimpleModPlayerType.TopDown;
    /// <summary>
    /// (Simple) Mod Editor variable - Whether the player score is shown.
    /// </summary>
    public bool ShowPlayerScore                     = true;
    /// <summary>
    /// (Simple) Mod Editor variable - Music volume.
    /// </summary>
    public float MusicVolume                        = 0.3f;
    /// <summary>
    /// (Simple) Mod Editor variable - Minimum number of players alive.
    /// </summary>
    public int MinPlayersAlive                      = 1;
    /// <summary>
    /// (Simple) Mod Editor variable - Ambience volume.
    /// </summary>
    public float AmbienceVolume                     = 0.5f;

    public SimpleMinigamePlacementCondition PlacementCondition;
    public PlayerSpawnType SpawnType;
    public bool OnlyShowCombinedTeamScoreInTeams;

    /// <summary>
    /// Reading resolves the clip lazily and caches it, so a clip that could not be found is looked
    /// up again on every read.
    /// </summary>
    public AudioClip Music {
        get => m_musicClip = GetClip(m_musicClip, MusicGUID);
        set {
            // Clearing the clip also clears the GUID, so a saved mod keeps no stale reference.
            if (value == null) {
                MusicGUID = SerializableGuid.Empty;
            } else {
                // A clip that is not a workshop asset is kept in the cache but saves as an empty
                // GUID, so it is lost on the next reload.
                ModAsset asset = WorkshopController.Instance.GetAssetWithObject(value);
                MusicGUID = asset == null ? SerializableGuid.Empty : asset.guid;
            }
            m_musicClip = value;
        }
    }

    public AudioClip Ambience {
        get => m_ambienceClip = GetClip(m_ambienceClip, AmbienceGUID);
        set {
            if (value == null) {
                AmbienceGUID = SerializableGuid.Empty;
            } else {
                ModAsset asset = WorkshopController.Instance.GetAssetWithObject(value);
                AmbienceGUID = asset == null ? SerializableGuid.Empty : asset.guid;
            }
            m_ambienceClip = value;
        }
    }

    /// <summary>
    /// Returns the cached clip unless it is missing and a GUID is set; only then does it ask the
    /// workshop, and a missing asset gives null.
    /// </summary>
    public AudioClip GetClip(AudioClip cur, SerializableGuid guid) {
        if (guid != SerializableGuid.Empty && cur == null) {
            ModAsset asset = WorkshopController.Instance.GetAssetWithGuid(guid);
            if (asset == null || asset.unityObjectAddressable == null) {
                return null;
            } else {
                // The cast throws if the asset at this GUID is not an AudioClip.
                return (AudioClip)asset.unityObjectAddressable;
            }
        } else {
            return cur;
        }
    }

    /// <summary>
    /// Uncached lookup used after deserialization; an empty GUID or an unloaded asset gives null.
    /// </summary>
    public AudioClip GetClip(SerializableGuid guid) {
        if (guid != SerializableGuid.Empty) {
            ModAsset asset = WorkshopController.Instance.GetAssetWithGuid(guid);
            if (asset != null && asset.unityObjectAddressable != null) {
                return (AudioClip)asset.unityObjectAddressable;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs on Unity's deserialization path, so the workshop lookup here depends on
    /// WorkshopController.Instance being available at that point.
    /// </summary>
    public void OnAfterDeserialize() {
        m_musicClip = GetClip(MusicGUID);
        m_ambienceClip = GetClip(AmbienceGUID);
    }

    /// <summary>
    /// Rewrites both GUIDs from the cached clips before saving; a clip never resolved (null cache)
    /// keeps its stored GUID.
    /// </summary>
    public void OnBeforeSerialize() {
        ModAsset modMusicAsset = WorkshopController.Instance.GetAssetWithObject(m_musicClip);
        MusicGUID = modMusicAsset == null ? (m_musicClip == null ? MusicGUID : SerializableGuid.Empty) : modMusicAsset.guid;
        ModAsset modAmbienceAsset = WorkshopController.Instance.GetAssetWithObject(m_ambienceClip);
        AmbienceGUID = modAmbienceAsset == null ? (m_ambienceClip == null ? AmbienceGUID : SerializableGuid.Empty) : modAmbienceAsset.guid;
    }

    /// <summary>
    /// Reads through the properties, so construction already queries the workshop for the default
    /// GUIDs.
    /// </summary>
    public SimpleModControllerSettings() {
        m_musicClip = GetClip(Music, MusicGUID);
        m_ambienceClip = GetClip(Ambience, AmbienceGUID);
    }
}
