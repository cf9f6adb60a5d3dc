/*
 * Renders the 3D character preview for the loadout screen and spawns small preview objects for the
 * equipped cosmetics. Awake maps the children of two parents, by index, to slot positions and
 * background meshes. SetLoadout dresses the preview player and fills the first four slots. Start
 * and stop calls toggle a per-frame yaw applied in Update, and Cleanup releases the handles
 * gathered for equipped previews alongside the base class cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class LoadoutWindowPreviewManager : CosmeticPreviewManager
{
    [SerializeField] private ScoreScreenPlayer m_player = null;
    [SerializeField] private Transform m_equippedSlotTargetPositionsParent = null;
    [SerializeField] private Transform m_equippedSlotPreviewBackgroundsParent = null;
    protected Transform[] m_equippedTargetPositions;
    protected MeshRenderer[] m_equippedPreviewBackgroundMeshes;
    protected GameObject[] m_equippedPreviewObjects;

    private readonly List<AsyncOperationHandle> m_equippedHandles = new List<AsyncOperationHandle>();
    private readonly float m_playerRotationSpeed = 120f;
    private bool m_isRotatingPlayer = false;
    private Quaternion m_playerRotation;

    public override void Awake()
    {
        base.Awake();
        // Slot positions come from the children of the target parent in hierarchy order, and their
        // count sizes all three slot arrays.
        m_equippedTargetPositions = new Transform[m_equippedSlotTargetPositionsParent.childCount];
        for (int i = 0; i < m_equippedSlotTargetPositionsParent.childCount; i++)
        {
            m_equippedTargetPositions[i] = m_equippedSlotTargetPositionsParent.GetChild(i);
        }
        m_equippedPreviewBackgroundMeshes = new MeshRenderer[m_equippedTargetPositions.Length];
        m_equippedPreviewObjects = new GameObject[m_equippedTargetPositions.Length];

        // The backgrounds parent must not have more children than the targets parent, because the
        // mesh array is sized by the target count.
        for (int i = 0; i < m_equippedSlotPreviewBackgroundsParent.childCount; i++)
        {
            m_equippedPreviewBackgroundMeshes[i] = m_equippedSlotPreviewBackgroundsParent.GetChild(i).GetComponent<MeshRenderer>();
        }
    }

    public void SetLoadout(CosmeticLoadout loadout)
    {
        Debug.Log($"<color=cyan>Set loadout with name: {loadout.Name}. Hat {loadout.HatId}, Color {loadout.PreferredColorId}</color>");
        // Each lookup is cast to its concrete cosmetic class, so an entry of another class throws
        // an InvalidCastException here.
        var hat = (CharacterHatCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Hat, loadout.HatId);
        var skin = (CharacterSkinCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Skin, loadout.SkinId);
        var color = (CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, loadout.PreferredColorId);
        var cape = (CharacterCapeCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Cape, loadout.CapeId);
        var bodyExtra = (CharacterBodyExtraCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.BodyExtra, loadout.BodyExtraId);
        m_player.SetPlayerHat(hat);
        m_player.SetPlayerSkin(skin);
        m_player.SetPlayerColor(color.Color);
        m_player.SetPlayerCape(cape.Id);
        m_player.SetPlayerBodyExtra(bodyExtra);
        // Only hat, skin, cape and colour get slot previews, in that order, matching the first
        // four equip slots of LoadoutWindowManager; body extra changes only the player.
        SetEquipSlotCosmetics(new List<CharacterCosmetic>() { hat, skin, cape, color });
    }

    public void CreateEquipSlotPreviewObject(CharacterCosmetic cosmetic, int index)
    {
        SetBackgroundColor(cosmetic.CosmeticUniqueIdentifier.Type, index, m_equippedPreviewBackgroundMeshes);

        if (m_equippedPreviewObjects[index] != null)
        {
            // Unity destroys the previous object at the end of the frame.
            Destroy(m_equippedPreviewObjects[index]);
        }
        SpawnPreviewObject(cosmetic, index, m_equippedTargetPositions, m_equippedPreviewObjects, m_equippedHandles);
    }

    public void SetEquipSlotCosmetics(List<CharacterCosmetic> cosmetics)
    {
        for (int i = 0; i < cosmetics.Count; i++)
        {
            CreateEquipSlotPreviewObject(cosmetics[i], i);
        }
    }

    public void StartPlayerRotation(bool clockwise)
    {
        // Calling this while already rotating works as a toggle: it stops the rotation instead of
        // changing direction.
        if (m_isRotatingPlayer)
        {
            StopPlayerRotation();
            return;
        }
        m_isRotatingPlayer = true;
        // The step is computed once from this frame's delta time and then reused every frame. At
        // 60 fps, 120 degrees per second gives 2 degrees per frame, positive for clockwise.
        float addedRotation = (clockwise ? m_playerRotationSpeed : -m_playerRotationSpeed) * Time.deltaTime;
        m_playerRotation = Quaternion.Euler(0f, addedRotation, 0f);
    }

    public void StopPlayerRotation()
    {
        m_isRotatingPlayer = false;
    }

    private void Update()
    {
        if (m_isRotatingPlayer)
        {
            m_player.transform.rotation *= m_playerRotation;
        }
    }

    public override void Cleanup()
    {
        base.Cleanup();
        // Handles are released newest first, then the list is emptied so a later Cleanup does not
        // release them again.
        for (int i = m_equippedHandles.Count - 1; i >= 0; i--)
        {
            Addressables.Release(m_equippedHandles[i]);
        }
        m_equippedHandles.Clear();
    }
}
