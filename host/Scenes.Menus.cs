using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main menu's windows (unlock shop, loadouts, purchase confirmation, on-screen keyboard), its
/// modal dialog, name tags and social menu, and the cosmetics that scenes give their scripts.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The cosmetics' data assets, one folder per kind (Assets/Cosmetics/).
    /// </summary>
    public const string CosmeticsFolder = "Cosmetics/";

    /// <summary>
    /// The blank prefabs of the capes, by the cape's asset name.
    /// </summary>
    public const string CapePrefabFolder = "CapePrefabs/";

    private static readonly Color SelectedColor = new Color(1f, 0.8f, 0.2f, 1f);

    /// <summary>
    /// The cosmetics of a scene: the CosmeticsDatabase with every cosmetic of the data assets, and
    /// the UnlocksManager, which reads the player's unlocks; the free cosmetics are always unlocked.
    /// Every scene whose scripts look cosmetics up calls this.
    /// </summary>
    internal static void AddCosmetics()
    {
        GameObject cosmetics = new GameObject("Cosmetics");
        CosmeticsDatabase database = cosmetics.AddComponent<CosmeticsDatabase>();
        List<CharacterCosmetic> all = new List<CharacterCosmetic>();
        SetField(database, "m_colors", LoadCosmetics<CharacterColorCosmetic>("Colors", all));
        SetField(database, "m_skins", LoadCosmetics<CharacterSkinCosmetic>("Skins", all));
        SetField(database, "m_hats", LoadCosmetics<CharacterHatCosmetic>("Hats", all));
        SetField(database, "m_capes", LoadCosmetics<CharacterCapeCosmetic>("Capes", all));
        SetField(database, "m_bodyExtras", LoadCosmetics<CharacterBodyExtraCosmetic>("BodyExtras", all));

        UnlocksManager unlocks = new GameObject("UnlocksManager").AddComponent<UnlocksManager>();
        SetField(unlocks, "m_alwaysUnlockedCosmetics", all.FindAll(c => c.Cost.Currency == UnlockableCurrency.None));
    }

    /// <summary>
    /// The cosmetics of one kind in the order of their ids, with blank art where the data names none.
    /// </summary>
    private static List<T> LoadCosmetics<T>(string folder, List<CharacterCosmetic> all) where T : CharacterCosmetic
    {
        List<T> cosmetics = new List<T>(Resources.LoadAll<T>(CosmeticsFolder + folder));
        cosmetics.Sort((a, b) => a.Id.CompareTo(b.Id));
        foreach (T cosmetic in cosmetics)
        {
            if (cosmetic is CharacterCapeCosmetic cape && cape.Prefab == null)
                cape.Prefab = Resources.Load<GameObject>(CapePrefabFolder + cape.name);
            if (cosmetic is CharacterSkinCosmetic skin && skin.mesh == null)
                skin.mesh = new Mesh { name = skin.name };
        }
        all.AddRange(cosmetics);
        return cosmetics;
    }

    /// <summary>
    /// The main menu's buttons and windows, the modal dialog, the name tags and the social menu.
    /// </summary>
    private static void BuildMenuWindows(MainMenuUIController menu, MainMenuWindow mainWindow)
    {
        new GameObject("EventSystem", typeof(EventSystem));
        List<CharacterCosmetic> all = new List<CharacterCosmetic>();
        LoadCosmetics<CharacterHatCosmetic>("Hats", all);
        LoadCosmetics<CharacterCapeCosmetic>("Capes", all);
        LoadCosmetics<CharacterColorCosmetic>("Colors", all);
        LoadCosmetics<CharacterBodyExtraCosmetic>("BodyExtras", all);

        new GameObject("MusicPlayer").AddComponent<MusicPlayer>().clip = AudioClip.Create("MainMenuMusic", 44100, 2, 44100, false);

        MenuButton("UnlocksButton", mainWindow.transform, MainMenuButtonEventType.GoUnlockWindow);
        MenuButton("LoadoutsButton", mainWindow.transform, MainMenuButtonEventType.GoLoadoutWindow);
        MenuButton("WorkshopButton", mainWindow.transform, MainMenuButtonEventType.GoWorkshopWindow);
        MenuButton("ModEditorButton", mainWindow.transform, MainMenuButtonEventType.GoModEditorScene);

        // The unlock shop: a tab per kind of cosmetic (achievement rewards on their own tab), the
        // balances, and its pages of listings with their previews.
        MainMenuWindow unlockWindow = MenuWindow("UnlockWindow", menu.transform);
        UnlockWindowManager unlocks = unlockWindow.gameObject.AddComponent<UnlockWindowManager>();
        unlocks.mainMenuWindow = unlockWindow;
        SetField(unlocks, "m_pagedItemWindow", PagedWindow(unlockWindow.transform, Prefabs.ShopListingKey));
        SetField(unlocks, "m_previewManager", PreviewManager<UnlockWindowCosmeticPreviewManager>(unlockWindow.transform));
        Predicate<CharacterCosmetic> achievement = c => c.Cost.Currency == UnlockableCurrency.Achievement;
        SetField(unlocks, "m_hatTabCosmetics", all.FindAll(c => c is CharacterHatCosmetic && !achievement(c)));
        SetField(unlocks, "m_capeTabCosmetics", all.FindAll(c => c is CharacterCapeCosmetic && !achievement(c)));
        SetField(unlocks, "m_colorsTabCosmetics", all.FindAll(c => c is CharacterColorCosmetic && !achievement(c)));
        SetField(unlocks, "m_bodyExtraTabCosmetics", all.FindAll(c => c is CharacterBodyExtraCosmetic && !achievement(c)));
        SetField(unlocks, "m_tombstoneTabCosmetics", new List<CharacterCosmetic>());
        SetField(unlocks, "m_victoryAnimationTabCosmetics", new List<CharacterCosmetic>());
        SetField(unlocks, "m_achievementTabCosmetics", all.FindAll(achievement));
        SetField(unlocks, "m_backButton", MenuButton("BackButton", unlockWindow.transform, MainMenuButtonEventType.LeaveUnlockWindow));
        List<UnlockWindowTabButton> tabs = new List<UnlockWindowTabButton>();
        for (int i = 0; i < 7; i++)
        {
            UnlockWindowTabButton tab = UIObject("Tab" + i, unlockWindow.transform, typeof(UnlockWindowTabButton)).GetComponent<UnlockWindowTabButton>();
            SetField(tab, "m_tabIndex", i);
            SetField(tab, "m_selectedColor", SelectedColor);
            FillChildren(tab);
            tabs.Add(tab);
        }
        SetField(unlocks, "m_tabButtons", tabs);
        FillChildren(unlocks);
        menu.unlockWindowManager = unlocks;

        // The confirmation of a purchase, over the shop; its buttons answer while it is modal.
        MainMenuWindow confirmationWindow = MenuWindow("PurchaseConfirmationWindow", menu.transform);
        PurchaseConfirmationWindow confirmation = confirmationWindow.gameObject.AddComponent<PurchaseConfirmationWindow>();
        SetField(confirmation, "m_currencyImage", UIObject("CurrencyImage", confirmationWindow.transform, typeof(Image), typeof(UIGradient)).GetComponent<Image>());
        FillChildren(confirmation);
        DialogButton("UnlockButton", confirmationWindow.transform, confirmation.OnUnlock);
        DialogButton("BackButton", confirmationWindow.transform, confirmation.OnBack);

        // The loadouts: the equip slots (hat, skin, cape, colour, body extra), the twelve loadout
        // buttons, the pages of cosmetics and the preview of the player wearing the loadout.
        MainMenuWindow loadoutWindow = MenuWindow("LoadoutWindow", menu.transform);
        LoadoutWindowManager loadouts = loadoutWindow.gameObject.AddComponent<LoadoutWindowManager>();
        SetField(loadouts, "m_pagedItemWindow", PagedWindow(loadoutWindow.transform, Prefabs.LoadoutInventoryItemKey));
        LoadoutWindowPreviewManager loadoutPreview = PreviewManager<LoadoutWindowPreviewManager>(loadoutWindow.transform);
        GameObject player = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Prefabs.ScoreScreenPlayerKey), loadoutPreview.transform);
        SetField(loadoutPreview, "m_player", player.GetComponent<ScoreScreenPlayer>());
        SetField(loadoutPreview, "m_equippedSlotTargetPositionsParent", Slots("EquippedTargets", loadoutPreview.transform, 4, false));
        SetField(loadoutPreview, "m_equippedSlotPreviewBackgroundsParent", Slots("EquippedBackgrounds", loadoutPreview.transform, 4, true));
        SetField(loadouts, "m_previewManager", loadoutPreview);
        Transform equipSlots = UIObject("EquipSlots", loadoutWindow.transform).transform;
        foreach (CosmeticType type in new[] { CosmeticType.Hat, CosmeticType.Skin, CosmeticType.Cape, CosmeticType.Color, CosmeticType.BodyExtra })
        {
            LoadoutSlotUI slot = UIObject(type + "Slot", equipSlots, typeof(LoadoutSlotUI)).GetComponent<LoadoutSlotUI>();
            SetField(slot, "m_type", type);
            SetField(slot, "m_selectedColor", SelectedColor);
            FillChildren(slot);
        }
        Transform loadoutButtons = UIObject("LoadoutButtons", loadoutWindow.transform).transform;
        for (int i = 0; i < LoadoutManager.LOADOUT_COUNT; i++)
        {
            LoadoutSlotButton button = UIObject("Loadout" + i, loadoutButtons, typeof(Button), typeof(LoadoutSlotButton)).GetComponent<LoadoutSlotButton>();
            SetField(button, "m_selectedColor", SelectedColor);
            FillChildren(button);
        }
        MenuButton("BackButton", loadoutWindow.transform, MainMenuButtonEventType.LeaveLoadoutWindow);
        MenuButton("UnlocksButton", loadoutWindow.transform, MainMenuButtonEventType.GoUnlockWindowFromLoadoutWindow);
        FillChildren(loadouts);
        SetField(menu, "m_loadoutWindow", loadoutWindow);
        SetField(menu, "m_loadoutWindowManager", loadouts);

        // The on-screen keyboard that text fields open with a controller.
        MainMenuWindow keyboardWindow = MenuWindow("OnScreenKeyboard", menu.transform);
        OnScreenKeyboardUI keyboard = keyboardWindow.gameObject.AddComponent<OnScreenKeyboardUI>();
        SetField(keyboard, "m_window", keyboardWindow);
        FillChildren(keyboard);
        menu.onScreenKeyboardUI = keyboard;

        // The modal dialog: an icon per dialog type, and the continue and cancel answers.
        GameObject dialogObject = UIObject("ModalDialog", menu.transform, typeof(Animator), typeof(UI_ModalDialog));
        UI_ModalDialog dialog = dialogObject.GetComponent<UI_ModalDialog>();
        SetField(dialog, "m_animator", dialogObject.GetComponent<Animator>());
        GameObject[] icons = new GameObject[Enum.GetValues(typeof(ModalDialogType)).Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = UIObject(((ModalDialogType)i) + "Icon", dialogObject.transform, typeof(Image));
        }
        SetField(dialog, "m_dialogTypeIcons", icons);
        ModalDialogButton continueButton = DialogButton("ContinueInput", dialogObject.transform, dialog.OnModalDialogAccept);
        ModalDialogButton cancelButton = DialogButton("CancelInput", dialogObject.transform, dialog.OnModalDialogCancel);
        GameObject altInput = UIObject("AltInput", dialogObject.transform);
        SetField(dialog, "m_continueInput", continueButton.gameObject);
        SetField(dialog, "m_cancelInput", cancelButton.gameObject);
        SetField(dialog, "m_altInput", altInput);
        SetField(dialog, "m_allInputs", new[] { continueButton.gameObject, cancelButton.gameObject, altInput });
        SetField(dialog, "m_buttons", new[] { continueButton, cancelButton });
        FillChildren(dialog);

        // The name tags, on a canvas that lives on with the manager.
        GameObject nameCanvas = new GameObject("PlayerNameCanvas", typeof(Canvas));
        UIPlayerNameManager names = UIObject("PlayerNameManager", nameCanvas.transform, typeof(UIPlayerNameManager)).GetComponent<UIPlayerNameManager>();
        SetField(names, "m_playerNamePrefab", Resources.Load<GameObject>(Prefabs.PlayerNameKey));
        SetField(names, "m_playerNameWorldSpacePrefab", Resources.Load<GameObject>(Prefabs.PlayerNameWorldSpaceKey));
        SetField(names, "m_playerNameCanvas", nameCanvas.GetComponent<Canvas>());

        // The social menu: a card per user of the lobby.
        GameObject socialObject = UIObject("SocialMenu", null, typeof(Animator), typeof(SocialMenu));
        SocialMenu social = socialObject.GetComponent<SocialMenu>();
        SetField(social, "m_animator", socialObject.GetComponent<Animator>());
        SocialMenuPlayer[] cards = new SocialMenuPlayer[8];
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i] = UIObject("Player" + i, socialObject.transform, typeof(SocialMenuPlayer)).GetComponent<SocialMenuPlayer>();
            FillChildren(cards[i]);
        }
        SetField(social, "m_players", cards);
        FillChildren(social);
    }

    /// <summary>
    /// The game's sounds, for the whole run: blank clips under the names the code plays them by.
    /// </summary>
    internal static void AddAudioSystem()
    {
        string[] clipNames =
        {
            "ButtonPress01_SFXR", "ButtonHover01_SFXR", "DeathSplash01", "BellsDoomSingleToll_Pond5",
            "HealingMagicSpellEffect_Pond5", "dustyroom_multimedia_point_awarded_fanfare_ZapSplat",
        };
        AudioClip[] clips = new AudioClip[clipNames.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            clips[i] = AudioClip.Create(clipNames[i], 4410, 1, 44100, false);
        }
        SetField(new GameObject("AudioSystem").AddComponent<AudioSystem>(), "m_clips", clips);
    }

    /// <summary>
    /// Gives every text field of the menu's windows the button that opens the on-screen keyboard
    /// for it.
    /// </summary>
    private static void AddKeyboardButtons(MainMenuUIController menu)
    {
        foreach (InputField field in menu.GetComponentsInChildren<InputField>(true))
        {
            GameObject button = UIObject("KeyboardButton", field.transform, typeof(Button), typeof(ControllerTextInputHelper));
            button.GetComponent<Button>().onClick.AddListener(button.GetComponent<ControllerTextInputHelper>().OnClick);
        }
    }

    /// <summary>
    /// A hidden window of the menu.
    /// </summary>
    private static MainMenuWindow MenuWindow(string name, Transform parent)
    {
        GameObject window = UIObject(name, parent, typeof(CanvasGroup), typeof(MainMenuWindow));
        window.GetComponent<CanvasGroup>().alpha = 0f;
        return window.GetComponent<MainMenuWindow>();
    }

    /// <summary>
    /// A button whose click hands its event to the UIController.
    /// </summary>
    private static BasicButton MenuButton(string name, Transform parent, MainMenuButtonEventType eventType)
    {
        BasicButton button = UIObject(name, parent, typeof(Button), typeof(BasicButton)).GetComponent<BasicButton>();
        button.OnClickEvent = eventType;
        return button;
    }

    /// <summary>
    /// A button that answers while a modal dialog shows.
    /// </summary>
    private static ModalDialogButton DialogButton(string name, Transform parent, UnityAction onClick)
    {
        ModalDialogButton button = UIObject(name, parent, typeof(Button), typeof(ModalDialogButton)).GetComponent<ModalDialogButton>();
        UnityEvent clickEvent = new UnityEvent();
        clickEvent.AddListener(onClick);
        SetField(button, "OnClickEvent", clickEvent);
        SetField(button, "OnControllerClickEvent", new UnityEvent());
        SetField(button, "OnHoldEvent", new UnityEvent());
        return button;
    }

    /// <summary>
    /// Pages of cosmetics, each shown by an instance of the prefab.
    /// </summary>
    private static PagedItemWindow PagedWindow(Transform parent, string itemPrefabKey)
    {
        PagedItemWindow window = UIObject("Items", parent, typeof(PagedItemWindow)).GetComponent<PagedItemWindow>();
        SetField(window, "m_cosmeticUIPrefab", Resources.Load<GameObject>(itemPrefabKey));
        PageProgressUI progress = UIObject("PageProgress", window.transform, typeof(PageProgressUI)).GetComponent<PageProgressUI>();
        FillChildren(progress);
        SetField(window, "m_pageProgressUI", progress);
        FillChildren(window);
        return window;
    }

    /// <summary>
    /// A preview of eight cosmetics: its camera, the places and backgrounds of the previews, a
    /// background material per kind of cosmetic, and the standing character.
    /// </summary>
    private static T PreviewManager<T>(Transform parent) where T : CosmeticPreviewManager
    {
        T preview = new GameObject("Preview", typeof(T)).GetComponent<T>();
        preview.transform.SetParent(parent, false);
        Camera camera = new GameObject("PreviewCamera", typeof(Camera)).GetComponent<Camera>();
        camera.transform.SetParent(preview.transform, false);
        SetField(preview, "m_previewCamera", camera);
        SetField(preview, "m_targetPositionsParent", Slots("Targets", preview.transform, 8, false));
        SetField(preview, "m_previewBackgroundsParent", Slots("Backgrounds", preview.transform, 8, true));
        Material[] materials = new Material[Enum.GetValues(typeof(CosmeticType)).Length];
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i] = new Material(Shader.Find("Standard")) { name = ((CosmeticType)i) + "Background" };
        }
        SetField(preview, "m_cosmeticBackgroundMaterials", materials);
        SetField(preview, "m_scoreScreenPlayerPrefab", Resources.Load<GameObject>(Prefabs.ScoreScreenPlayerKey));
        return preview;
    }

    private static Transform Slots(string name, Transform parent, int count, bool backgrounds)
    {
        Transform slots = new GameObject(name).transform;
        slots.SetParent(parent, false);
        for (int i = 0; i < count; i++)
        {
            GameObject slot = backgrounds ? new GameObject("Background" + i, typeof(MeshRenderer)) : new GameObject("Target" + i);
            slot.transform.SetParent(slots, false);
            slot.transform.localPosition = new Vector3(i % 4 * 2f, -(i / 4) * 2f, 0f);
        }
        return slots;
    }

    /// <summary>
    /// A UI object (with a RectTransform) under the parent.
    /// </summary>
    internal static GameObject UIObject(string name, Transform parent, params Type[] components)
    {
        GameObject ui = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            ui.transform.SetParent(parent, false);
        foreach (Type type in components)
        {
            ui.AddComponent(type);
        }
        return ui;
    }

    /// <summary>
    /// Gives every empty serialized field of the component, but those named, the plainest object of
    /// its type under the component's own object: a child holding the component (or just the
    /// child, for a Transform or a GameObject), a blank material or texture.
    /// </summary>
    internal static void FillChildren(Component component, params string[] skip)
    {
        for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || Array.IndexOf(skip, field.Name) >= 0)
                    continue;
                if (field.GetValue(component) is UnityEngine.Object current && current != null)
                    continue;
                Type fieldType = field.FieldType;
                object value = null;
                if (fieldType == typeof(GameObject))
                    value = UIObject(field.Name, component.transform);
                else if (fieldType == typeof(Transform) || fieldType == typeof(RectTransform))
                    value = UIObject(field.Name, component.transform).transform;
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                    value = UIObject(field.Name, component.transform, fieldType).GetComponent(fieldType);
                else if (fieldType == typeof(Material))
                    value = new Material(Shader.Find("Standard")) { name = field.Name };
                else if (fieldType == typeof(Texture2D))
                    value = new Texture2D(2, 2) { name = field.Name };
                if (value != null)
                    field.SetValue(component, value);
            }
        }
    }
}
