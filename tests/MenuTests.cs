using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Starts the game up to its main menu, in the data folder given (a fresh one when none).
    /// </summary>
    private static MainMenuUIController StartMenu(string dataPath = null)
    {
        // A scene name is asserted at once, so every test using this helper needs the main menu to
        // be active when Start returns.
        StartTests.Start(Scenes.FirstScene, 600, dataPath);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        return GameManager.MainMenuUIController;
    }

    /// <summary>
    /// Clicks the button of that name under the object, as the mouse does.
    /// </summary>
    private static void Click(Component parent, string name)
    {
        // First throws when no button under the object has that name, and it takes the first when
        // several share it.
        Button button = parent.GetComponentsInChildren<Button>().First(b => b.name == name);
        // The log covers the click and the two frames after it, so an exception raised in those
        // frames also fails the click.
        string log = ModDataTests.Capture(() => button.onClick.Invoke()) + ModDataTests.Run(2);
        Assert.False(log.Contains("Exception"), log);
    }

    private static MainMenuWindow Window(string name)
    {
        return Object.FindObjectsOfType<MainMenuWindow>().First(w => w.name == name);
    }

    /// <summary>
    /// A copy of this start's data folder, for a next start on what it saved.
    /// </summary>
    private static string CopyOfDataFolder()
    {
        // File.Copy below does not overwrite, so this folder must not already hold the files being
        // copied. With an empty data folder nothing is created, and the path returned does not
        // exist.
        string copy = Application.persistentDataPath + "-next";
        foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories))
        {
            // The relative path keeps subfolders, so a file in a subfolder lands in the same
            // subfolder of the copy.
            string target = Path.Combine(copy, Path.GetRelativePath(Application.persistentDataPath, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    /// <summary>
    /// The loadout window's item that matches, turning its pages until it shows.
    /// </summary>
    private static LoadoutInventoryItemUI InventoryItem(LoadoutWindowManager loadouts, System.Func<LoadoutInventoryItemUI, bool> match)
    {
        // This searches at most ten pages, then fails.
        for (int page = 0; page < 10; page++)
        {
            LoadoutInventoryItemUI item = loadouts.GetComponentsInChildren<LoadoutInventoryItemUI>().FirstOrDefault(match);
            if (item != null)
                return item;
            loadouts.NextPage();
            // One frame lets the new page's items replace the old ones before the next search.
            ModDataTests.Run(1);
        }
        throw new Xunit.Sdk.XunitException("No such item in the loadout window");
    }

    [Fact]
    public void MainMenuButtonsOpenAndCloseItsWindowsAndTheDialogAnswers()
    {
        MainMenuUIController menu = StartMenu();
        MainMenuWindow main = Window("MainWindow");
        // This counts as visible only when the window is both active and not faded out.
        Assert.True(main.gameObject.activeInHierarchy && main.GetComponent<CanvasGroup>().alpha > 0f);

        Click(main, "UnlocksButton");
        Assert.Equal(MainMenuWindowState.Hidden, main.CurState);
        Assert.True(Window("UnlockWindow").IsInteractable);
        Assert.NotEmpty(menu.unlockWindowManager.GetComponentsInChildren<ShopListingUI>());
        Click(Window("UnlockWindow"), "BackButton");
        Assert.Equal(MainMenuWindowState.Hidden, Window("UnlockWindow").CurState);
        Assert.True(main.IsInteractable);

        Click(main, "LoadoutsButton");
        Assert.True(Window("LoadoutWindow").IsInteractable);
        Click(Window("LoadoutWindow"), "UnlocksButton");
        Assert.Equal(MainMenuWindowState.Hidden, Window("LoadoutWindow").CurState);
        Assert.True(Window("UnlockWindow").IsInteractable);
        Click(Window("UnlockWindow"), "BackButton");
        Assert.True(main.IsInteractable);

        Click(main, "WorkshopButton");
        Assert.True(Window("WorkshopWindow").IsInteractable);
        // The workshop window is left through the button event rather than a click.
        menu.DoButtonEvent(MainMenuButtonEventType.LeaveWorkshopWindow);
        Assert.Equal(MainMenuWindowState.Hidden, Window("WorkshopWindow").CurState);
        Assert.True(main.IsInteractable);

        // The dialog asks; its continue answer closes it and lets the menu take input again.
        UI_ModalDialog dialog = menu.GetComponentInChildren<UI_ModalDialog>();
        dialog.Show("Quit", "Leave the game?", Rewired.ReInput.players.GetPlayer(0), ModalDialogType.Warning, ModalDialogInputType.YesNo);
        // The dialog is given frames to come up before it counts as showing.
        ModDataTests.Run(31);
        Assert.True(dialog.IsShowing && GameManager.IsShowingModalDialog);
        // While the dialog shows, the click does not hide the main window, so no other window has
        // opened.
        Click(main, "LoadoutsButton");
        Assert.True(main.IsInteractable);
        Click(dialog, "ContinueInput");
        Assert.False(dialog.IsShowing || GameManager.IsShowingModalDialog);

        // The mod editor loads its own scene, which needs frames before it becomes the active
        // scene.
        Click(main, "ModEditorButton");
        ModDataTests.Run(10);
        Assert.Equal(MainMenuUIController.ModEditorSceneName, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnlockShopSpendsTrophiesRefusesAShortBalanceAndKeepsTheUnlock()
    {
        MainMenuUIController menu = StartMenu();
        Click(Window("MainWindow"), "UnlocksButton");
        ShopListingUI listing = menu.unlockWindowManager.GetComponentsInChildren<ShopListingUI>()
            .First(l => CosmeticsDatabase.Instance.GetCosmeticWithId(l.GetCosmeticIdentifier()).Cost.Currency == UnlockableCurrency.Trophy);
        CosmeticIdentifier hat = listing.GetCosmeticIdentifier();
        int cost = CosmeticsDatabase.Instance.GetCosmeticWithId(hat).Cost.Amount;
        MainMenuWindow confirmation = Window("PurchaseConfirmationWindow");

        // One trophy short: the listing's button takes no press and the purchase is refused.
        UnlocksManager.Instance.AddTrophy(cost - 1);
        // Both the submit and a direct unlock are tried, and neither may open the confirmation or
        // unlock the cosmetic.
        listing.OnSubmit();
        listing.DoUnlock();
        Assert.NotEqual(MainMenuWindowState.Visible, confirmation.CurState);
        Assert.False(UnlocksManager.Instance.IsCosmeticUnlocked(hat));

        // Trophies earned: the purchase is confirmed and paid.
        UnlocksManager.Instance.AddTrophy(3);
        // The tab click rebuilds the listings so they reflect the new balance. The listing is then
        // looked up again by its cosmetic.
        menu.unlockWindowManager.GetComponentsInChildren<UnlockWindowTabButton>()[0].ButtonClick();
        ModDataTests.Run(1);
        listing = menu.unlockWindowManager.GetComponentsInChildren<ShopListingUI>().First(l => l.GetCosmeticIdentifier().Equals(hat));
        listing.OnSubmit();
        Assert.True(confirmation.IsInteractable);
        Click(confirmation, "UnlockButton");
        Assert.True(UnlocksManager.Instance.IsCosmeticUnlocked(hat));
        Assert.Equal(2, UnlocksManager.Instance.TrophyBalance);
        Assert.False(GameManager.IsShowingModalDialog);

        // A second start on a copy of the data folder proves that the unlock and the balance were
        // written to disk.
        StartMenu(CopyOfDataFolder());
        Assert.True(UnlocksManager.Instance.IsCosmeticUnlocked(hat));
        Assert.Equal(2, UnlocksManager.Instance.TrophyBalance);
    }

    [Fact]
    public void LoadoutsChosenInTheWindowComeBackOnTheNextStart()
    {
        MainMenuUIController menu = StartMenu();
        // Cape 3 is one of the items chosen below and has to be unlocked first. The 100 trophies
        // pay for it.
        UnlocksManager.Instance.AddTrophy(100);
        CosmeticIdentifier cape = new CosmeticIdentifier(CosmeticType.Cape, 3);
        UnlocksManager.Instance.UnlockCosmetic(cape, CosmeticsDatabase.Instance.GetCosmeticWithId(cape).Cost);
        Click(Window("MainWindow"), "LoadoutsButton");
        LoadoutWindowManager loadouts = menu.GetComponentInChildren<LoadoutWindowManager>();
        // Slot button 3 selects loadout 3, which is read back below.
        loadouts.GetComponentsInChildren<LoadoutSlotButton>()[3].OnSubmit();

        // Each slot shows its kind; an unlocked item of it goes on the loadout.
        LoadoutSlotUI[] slots = loadouts.GetComponentsInChildren<LoadoutSlotUI>();
        // This order has to match the slots' order: hat, skin, cape, colour.
        CosmeticIdentifier[] chosen =
        {
            new CosmeticIdentifier(CosmeticType.Hat, 17),
            new CosmeticIdentifier(CosmeticType.Skin, 2),
            new CosmeticIdentifier(CosmeticType.Cape, 3),
            new CosmeticIdentifier(CosmeticType.Color, 5),
        };
        for (int i = 0; i < chosen.Length; i++)
        {
            slots[i].OnSubmit();
            ModDataTests.Run(1);
            InventoryItem(loadouts, it => it.GetCosmeticIdentifier().Equals(chosen[i])).OnSubmit();
        }

        // A locked one sends the player to the unlock shop instead.
        slots[2].OnSubmit();
        ModDataTests.Run(1);
        InventoryItem(loadouts, it => !UnlocksManager.Instance.IsCosmeticUnlocked(it.GetCosmeticIdentifier())).OnSubmit();
        Assert.True(Window("UnlockWindow").IsInteractable);
        Assert.Equal(17, Settings.LoadoutManager.GetLoadout(3).HatId);

        StartMenu(CopyOfDataFolder());
        CosmeticLoadout loadout = Settings.LoadoutManager.GetLoadout(3);
        // The ids are bytes, so the expected values are a byte array. Loadout 0 was never touched
        // and keeps skin 0.
        Assert.Equal(new byte[] { 17, 2, 3, 5 }, new[] { loadout.HatId, loadout.SkinId, loadout.CapeId, loadout.PreferredColorId });
        Assert.Equal(0, Settings.LoadoutManager.GetLoadout(0).SkinId);
    }

    [Fact]
    public void AnOldSaveThatEndsEarlyKeepsItsTrophiesAndCapesOnMigration()
    {
        // The old save: the trophy count, then one flag per cape, here only four of them.
        string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(dataPath, "Save.pps"))))
        {
            // This writes a 4-byte int, then one raw byte per flag with no length prefix, for an
            // 8-byte file in all.
            writer.Write(12);
            writer.Write(new[] { true, false, true, false }.Select(b => (byte)(b ? 1 : 0)).ToArray());
        }

        StartMenu(dataPath);
        Assert.Equal(12, UnlocksManager.Instance.TrophyBalance);
        // Flag k stands for cape k + 1: the first flag is cape 1, the third is cape 3, and the
        // second, false, is cape 2.
        Assert.True(UnlocksManager.Instance.IsCosmeticUnlocked(new CosmeticIdentifier(CosmeticType.Cape, 1)));
        Assert.True(UnlocksManager.Instance.IsCosmeticUnlocked(new CosmeticIdentifier(CosmeticType.Cape, 3)));
        Assert.False(UnlocksManager.Instance.IsCosmeticUnlocked(new CosmeticIdentifier(CosmeticType.Cape, 2)));
    }
    [Fact]
    public void AchievementsNameAndTextGoThroughThePlatform()
    {
        MainMenuUIController menu = StartMenu();

        // An achievement's reward in the shop is free once the platform has the achievement.
        Click(Window("MainWindow"), "UnlocksButton");
        UnlockWindowTabButton achievementTab = menu.unlockWindowManager.GetComponentsInChildren<UnlockWindowTabButton>()[6];
        achievementTab.ButtonClick();
        ModDataTests.Run(1);
        // Single requires this tab to show exactly one listing.
        CosmeticIdentifier reward = menu.unlockWindowManager.GetComponentsInChildren<ShopListingUI>().Single().GetCosmeticIdentifier();
        string achievement = CosmeticsDatabase.Instance.GetCosmeticWithId(reward).Cost.RequirementData;
        // A fresh start must not already hold the achievement, or the free price proves nothing.
        Assert.False(PlatformAchievementManager.Instance.HasUnlockedAchievement(achievement));
        PlatformAchievementManager.Instance.TriggerAchievement(achievement);
        Assert.True(Steamworks.SteamUserStats.GetAchievement(achievement, out bool achieved) && achieved);
        // Clicking the tab again rebuilds the listing, so its price reflects the achievement.
        achievementTab.ButtonClick();
        ModDataTests.Run(1);
        menu.unlockWindowManager.GetComponentsInChildren<ShopListingUI>().Single().OnSubmit();
        Click(Window("PurchaseConfirmationWindow"), "UnlockButton");
        Assert.True(UnlocksManager.Instance.IsCosmeticUnlocked(reward));
        // The balance stays at the fresh folder's zero, so the reward cost no trophies.
        Assert.Equal(0, UnlocksManager.Instance.TrophyBalance);

        Assert.Equal(Steamworks.SteamFriends.GetPersonaName(), PlatformUtility.GetUsername());

        // A text field's keyboard button opens the on-screen keyboard, whose text goes into the field.
        Click(Window("UnlockWindow"), "BackButton");
        Click(Window("MainWindow"), "WorkshopButton");
        InputField search = Window("WorkshopWindow").GetComponentInChildren<InputField>();
        Click(search, "KeyboardButton");
        Assert.True(Window("OnScreenKeyboard").IsInteractable);
        // The workshop window is disabled while the keyboard is up and becomes interactable again
        // after submit.
        Assert.Equal(MainMenuWindowState.Disabled, Window("WorkshopWindow").CurState);
        foreach (char c in "forklift")
        {
            menu.onScreenKeyboardUI.TypeCharacter(c.ToString());
        }
        menu.onScreenKeyboardUI.Submit();
        Assert.Equal("forklift", search.text);
        Assert.True(Window("WorkshopWindow").IsInteractable);
    }
}
