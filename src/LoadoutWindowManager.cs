/*
 * Drives the cosmetic loadout screen. It shows one saved loadout in the equip slots and a 3D
 * preview, lists the cosmetics of a chosen type in a paged window, and writes a chosen cosmetic
 * back into the loadout and saves it. Awake collects the equip-slot and loadout-button children
 * once, and Prepare must run after it and before the other calls, since Prepare creates the
 * cosmetic list and selects the first slot. Changes flow from ApplyCosmeticToCurrentSlot into the
 * preview manager and the loadout settings. Cleanup hides the preview, and a later Prepare
 * restores it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadoutWindowManager : MonoBehaviour
{
    [SerializeField] private RawImage m_playerPreviewImage = null;
    [SerializeField] private LoadoutWindowPreviewManager m_previewManager = null;
    [SerializeField] private PagedItemWindow m_pagedItemWindow = null;
    [SerializeField] private TextMeshProUGUI m_cosmeticTypeHeading = null;
    [SerializeField] private TextMeshProUGUI m_unlockedCounter = null;
    [SerializeField] private Image m_unlockedCounterStar = null;
    [SerializeField] private RectTransform m_connectorRect = null;

    private CosmeticLoadout m_currentLoadout;
    private int m_currentLoadoutIndex = 0;
    private LoadoutSlotUI m_currentLoadoutSlot = null;
    private LoadoutSlotButton m_currentLoadoutSlotButton = null;
    private LoadoutSlotUI[] m_equipSlotButtons;
    private LoadoutSlotButton[] m_loadoutSlotButtons;

    private void Awake()
    {
        m_pagedItemWindow.SetPreviewManager(m_previewManager);
        // Child order matters: ShowLoadout treats slots 0 to 3 as hat, skin, cape and colour, and
        // slots 4 to 6, when present, as body extra, tombstone and victory animation, so at least
        // four slots must exist.
        m_equipSlotButtons = GetComponentsInChildren<LoadoutSlotUI>();
        m_loadoutSlotButtons = GetComponentsInChildren<LoadoutSlotButton>();
    }

    public void Prepare()
    {
        // The preview manager is prepared before its render texture is read and shared with the
        // player image and every equip slot.
        m_previewManager.Prepare();
        m_playerPreviewImage.texture = m_previewManager.PreviewRenderTexture;
        foreach(LoadoutSlotUI slot in m_equipSlotButtons)
        {
            slot.SetRenderTexture(m_previewManager.PreviewRenderTexture);
        }
        // m_currentLoadoutIndex is not reset by Cleanup, so reopening shows the loadout last
        // picked, and a loadout button must exist at that index.
        ShowLoadout(m_currentLoadoutIndex);
        // Must exist before ShowCosmeticsOfType, which clears and refills it.
        m_currentCosmetics = new System.Collections.Generic.List<CharacterCosmetic>();
        ShowCosmeticsOfType(CosmeticType.Hat);
        SetCurrentEquipSlot(m_equipSlotButtons[0]);
        SetCurrentLoadoutButton(m_loadoutSlotButtons[m_currentLoadoutIndex]);

        m_playerPreviewImage.enabled = true;
    }

    private System.Collections.Generic.List<CharacterCosmetic> m_currentCosmetics;

    public void NextPage()
    {
        m_pagedItemWindow.NextPage();
    }

    public void PreviousPage()
    {
        m_pagedItemWindow.PreviousPage();
    }

    public void ShowLoadout(int index)
    {
        m_currentLoadout = Settings.LoadoutManager.GetLoadout(index);
        m_currentLoadoutIndex = index;
        m_previewManager.SetLoadout(m_currentLoadout);

        m_equipSlotButtons[0].SetCosmetic(new CosmeticIdentifier(CosmeticType.Hat, m_currentLoadout.HatId));
        m_equipSlotButtons[1].SetCosmetic(new CosmeticIdentifier(CosmeticType.Skin, m_currentLoadout.SkinId));
        m_equipSlotButtons[2].SetCosmetic(new CosmeticIdentifier(CosmeticType.Cape, m_currentLoadout.CapeId));
        m_equipSlotButtons[3].SetCosmetic(new CosmeticIdentifier(CosmeticType.Color, m_currentLoadout.PreferredColorId));
        if (m_equipSlotButtons.Length >= 5)
        {
            m_equipSlotButtons[4].SetCosmetic(new CosmeticIdentifier(CosmeticType.BodyExtra, m_currentLoadout.BodyExtraId));
        }
        if (m_equipSlotButtons.Length >= 6)
        {
            m_equipSlotButtons[5].SetCosmetic(new CosmeticIdentifier(CosmeticType.Tombstone, m_currentLoadout.TombstoneId));
        }
        if (m_equipSlotButtons.Length >= 7)
        {
            m_equipSlotButtons[6].SetCosmetic(new CosmeticIdentifier(CosmeticType.VictoryAnimation, m_currentLoadout.VictoryAnimationId));
        }
    }

    private void ShowCosmeticsOfType(CosmeticType type)
    {
        m_currentCosmetics.Clear();
        var unlocked = UnlocksManager.Instance.GetCachedUnlockedCosmeticsOfType(type);
        // Unlocked cosmetics come first and locked ones are appended after them, so the paged
        // window lists owned items ahead of the rest.
        var unlockedCosmetics = new System.Collections.Generic.List<CosmeticIdentifier>(unlocked);
        unlockedCosmetics.AddRange(UnlocksManager.Instance.GetCachedLockedCosmeticsOfType(type));

        for (int i = 0; i < unlockedCosmetics.Count; i++)
        {
            var uid = unlockedCosmetics[i];
            m_currentCosmetics.Add(CosmeticsDatabase.Instance.GetCosmeticWithId(uid));
        }

        // The type's enum name serves as the translation key for the heading.
        m_cosmeticTypeHeading.text = I2.Loc.LocalizationManager.GetTranslation(type.ToString());

        var count = CosmeticsDatabase.Instance.GetCosmeticCount(type, false);

        // Unlocked count against the database total. With 12 unlocked out of 20 it reads "12/20"
        // and the star stays hidden; the star shows only once the unlocked count reaches the
        // total.
        m_unlockedCounter.text = string.Format("{0}/{1}", unlocked.Count, count);
        m_unlockedCounterStar.enabled = unlocked.Count >= count;

        m_pagedItemWindow.SetCosmeticsToList(m_currentCosmetics);
    }

    public void SelectSlotType(CosmeticType type)
    {
        ShowCosmeticsOfType(type);
    }

    public void SetCurrentEquipSlot(LoadoutSlotUI ui)
    {
        if (m_currentLoadoutSlot != null)
        {
            m_currentLoadoutSlot.ShowUIAsSelected(false);
        }

        ui.ShowUIAsSelected(true);
        m_currentLoadoutSlot = ui;

        var r = m_connectorRect.anchoredPosition;
        // Aligns the connector with the selected slot, 15 units above its anchored y. A slot at y
        // -120 puts the connector at -105, and x is left unchanged.
        r.y = ui.GetComponent<RectTransform>().anchoredPosition.y + 15f;
        m_connectorRect.anchoredPosition = r;
    }

    public void SetCurrentLoadoutButton(LoadoutSlotButton button)
    {
        if (m_currentLoadoutSlotButton != null)
        {
            m_currentLoadoutSlotButton.SetAsSelected(false);
        }
        button.SetAsSelected(true);
        m_currentLoadoutSlotButton = button;
    }

    public void ApplyCosmeticToCurrentSlot(CosmeticIdentifier uID)
    {
        // The branch matching the cosmetic's type writes its id into the loadout; a type not
        // listed here leaves the loadout unchanged.
        if (uID.Type == CosmeticType.Skin)
        {
            m_currentLoadout.SkinId = uID.Id;
        }
        if (uID.Type == CosmeticType.Hat)
        {
            m_currentLoadout.HatId = uID.Id;
        }
        if (uID.Type == CosmeticType.Cape)
        {
            m_currentLoadout.CapeId = uID.Id;
        }
        if (uID.Type == CosmeticType.Color)
        {
            m_currentLoadout.PreferredColorId = uID.Id;
        }
        if (uID.Type == CosmeticType.BodyExtra)
        {
            m_currentLoadout.BodyExtraId = uID.Id;
        }
        if (uID.Type == CosmeticType.Tombstone)
        {
            m_currentLoadout.TombstoneId = uID.Id;
        }
        if (uID.Type == CosmeticType.VictoryAnimation)
        {
            m_currentLoadout.VictoryAnimationId = uID.Id;
        }
        if (m_currentLoadoutSlot != null)
        {
            m_currentLoadoutSlot.SetCosmetic(uID);
        }
        // The preview is refreshed and the loadout is stored back at its index before saving, so
        // the saved data includes this change.
        m_previewManager.SetLoadout(m_currentLoadout);
        Settings.LoadoutManager.UpdateLoadout(m_currentLoadoutIndex, m_currentLoadout);
        Settings.LoadoutManager.SaveLoadouts();
    }

    public void StartRotation(bool clockwise)
    {
        m_previewManager.StartPlayerRotation(clockwise);
    }

    public void StopRotation()
    {
        m_previewManager.StopPlayerRotation();
    }

    public void Cleanup()
    {
        // Undoes the visible state set up by Prepare; the paged window and preview manager then
        // run their own cleanup.
        foreach (LoadoutSlotUI slot in m_equipSlotButtons)
        {
            slot.HideImage();
        }
        m_playerPreviewImage.enabled = false;
        m_pagedItemWindow.Cleanup();
        m_previewManager.Cleanup();
    }
}
