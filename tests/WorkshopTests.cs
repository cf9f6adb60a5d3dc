using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class WorkshopTests
{
    /// <summary>
    /// Private instance members only; statics, such as the popup manager's list, are read with
    /// their own flags.
    /// </summary>
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Ends the previous run of this test process the way quitting the game does, before a new
    /// run starts: OnApplicationQuit ends the workshop's install thread, the built-in mods and a
    /// mod still being loaded in the background are let finish (a load holds WorkshopController's
    /// lock while it waits for the main thread, which the new run would never give it), and the
    /// active mod, a static that a new process would not have, is forgotten.
    /// </summary>
    internal static void EndPreviousRun()
    {
        // There is nothing to end before the first start in the process.
        if (WorkshopController.Instance == null)
            return;
        Application.Quit();
        // The quit is run before the loop, so the install thread has been ended before frames are
        // stepped below.
        ModDataTests.Capture(() => Runtime.Run(0));
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        // free counts quiet checks in a row: three of them, about 30 ms apart, are needed, and any
        // busy check resets it to zero. After ten seconds the loop stops waiting and the run is
        // ended anyway.
        for (int free = 0; free < 3 && watch.Elapsed.TotalSeconds < 10; )
        {
            // Without a workshop UI controller no built-in mods are being installed, so they count
            // as loaded.
            bool builtInLoaded = WorkshopUIController.Instance == null
                || GameManager.MinigameList.Count(m => m.isInternalMod) >= WorkshopUIController.GetInternalModPaths().Length;
            // TryEnter does not block, and the lock is released at once; this only tests whether a
            // background load holds it.
            if (builtInLoaded && System.Threading.Monitor.TryEnter(WorkshopController.ChangeCurrentBackgroundLoadModLock))
            {
                System.Threading.Monitor.Exit(WorkshopController.ChangeCurrentBackgroundLoadModLock);
                free++;
            }
            else
            {
                free = 0;
                // A held lock means a load is waiting on the main thread, so a frame is stepped to
                // let it go on.
                ModDataTests.Capture(Runtime.Step);
            }
            System.Threading.Thread.Sleep(30);
        }
        WorkshopController.SetCurrentActiveMod(null);
    }

    /// <summary>
    /// Runs frames until the built-in mods that the start installs in the background are in and
    /// no background load is going on (the toolbar's play waits for background loads the same way).
    /// </summary>
    internal static string WaitForInstalls()
    {
        string log = "";
        // Like RunUntil, this returns after ten seconds even if the installs are not done; callers
        // assert on the outcome.
        int builtIn = WorkshopUIController.GetInternalModPaths().Length;
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while ((GameManager.MinigameList.Count(m => m.isInternalMod) < builtIn || WorkshopController.CurrentBackgroundLoadMod != null)
            && watch.Elapsed.TotalSeconds < 10)
        {
            log += ModDataTests.Run(1);
            System.Threading.Thread.Sleep(10);
        }
        return log;
    }

    /// <summary>
    /// GetType() gives the runtime type, and private fields declared on a base class are not found
    /// through it; an unknown name ends in a NullReferenceException.
    /// </summary>
    private static object GetField(object target, string name)
    {
        return target.GetType().GetField(name, Private).GetValue(target);
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, Private).SetValue(target, value);
    }

    /// <summary>
    /// Invoke wraps an exception thrown by the method in a TargetInvocationException.
    /// </summary>
    private static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, Private).Invoke(target, args);
    }

    private static string MinigameTemplate => Path.Combine(Application.streamingAssetsPath, "WorkshopTemplates", "Templates", "Minigame Template");

    /// <summary>
    /// Puts a minigame mod on the workshop the way a mod author's client does: creates the item,
    /// then uploads a mod folder (made from the minigame template) that carries the item's id.
    /// </summary>
    internal static PublishedFileId_t PublishOnWorkshop(string title)
    {
        PublishedFileId_t id = PublishedFileId_t.Invalid;
        // The result is delivered only while a frame runs, hence Run(1); if it never comes, id
        // stays Invalid.
        CallResult<CreateItemResult_t> created = CallResult<CreateItemResult_t>.Create((result, failure) => id = result.m_nPublishedFileId);
        created.Set(SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity));
        ModDataTests.Run(1);

        // File.Copy does not overwrite, so each title can be published only once per data folder.
        string content = Path.Combine(Application.persistentDataPath, "Uploads", title);
        foreach (string file in Directory.GetFiles(MinigameTemplate, "*", SearchOption.AllDirectories))
        {
            // GetRelativePath keeps the template's subfolders under the new folder.
            string target = Path.Combine(content, Path.GetRelativePath(MinigameTemplate, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        ModDataReaderWriter.LoadObjectFromJson(Path.Combine(content, "Data", "Meta.json"), out ModMetaData meta);
        meta.Name = title;
        ModDataReaderWriter.SaveObjectToJson(Path.Combine(content, "Data", "Meta.json"), meta);
        string definition = Path.Combine(content, "Data", "MinigameDefinitionData.json");
        // Every occurrence of the template's name in the definition becomes the title.
        File.WriteAllText(definition, File.ReadAllText(definition).Replace("Minigame Template", title));
        // The id saved inside the folder is what ties the uploaded mod to its workshop item.
        ModWorkshopItem item = new ModWorkshopItem { publishedFileId = id.m_PublishedFileId, title = title };
        ModDataReaderWriter.SaveObjectToJson(Path.Combine(content, "Data", "WorkshopItem.json"), item);

        UGCUpdateHandle_t update = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), id);
        SteamUGC.SetItemTitle(update, title);
        SteamUGC.SetItemTags(update, new List<string> { "Minigame" });
        SteamUGC.SetItemVisibility(update, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
        SteamUGC.SetItemContent(update, content + "/");
        SteamUGC.SubmitItemUpdate(update, "");
        ModDataTests.Run(2);
        return id;
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the install threads time between frames (the
    /// frames run faster than real time); at most ten seconds.
    /// </summary>
    internal static string RunUntil(System.Func<bool> condition)
    {
        string log = "";
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        // Gives up after ten seconds without failing; the caller's asserts report what was not
        // reached.
        while (!condition() && watch.Elapsed.TotalSeconds < 10)
        {
            log += ModDataTests.Run(1);
            System.Threading.Thread.Sleep(10);
        }
        return log;
    }

    private static string[] ShownTitles(WorkshopWindowManager window)
    {
        // Only active rows count, since hidden rows stay in items.
        return window.items.Where(row => row.gameObject.activeSelf).Select(row => row.details.m_rgchTitle).ToArray();
    }

    [Fact]
    public void TheBrowserSearchesSortsSubscribesFavouritesAndVotes()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        PublishedFileId_t dash = PublishOnWorkshop("Crater Dash");
        PublishedFileId_t climb = PublishOnWorkshop("Crater Climb");
        // Not a Crater match, so the search below must leave it out.
        PublishOnWorkshop("Ice Slide");

        GameManager.MainMenuUIController.DoButtonEvent(MainMenuButtonEventType.GoWorkshopWindow);
        string log = ModDataTests.Run(2);
        WorkshopWindowManager window = Object.FindObjectOfType<WorkshopWindowManager>();
        Assert.True(window.GetComponent<MainMenuWindow>().IsInteractable);
        Assert.Contains("Ice Slide", ShownTitles(window));

        window.searchText.text = "Crater";
        window.SearchTextEndEdit();
        log += ModDataTests.Run(2);
        // Sorted here, because this assert is about which items match, not their order.
        Assert.Equal(new[] { "Crater Climb", "Crater Dash" }, ShownTitles(window).OrderBy(title => title));

        // An up vote on the older item puts it first when ranked by votes; by date the newer one
        // comes first.
        WorkshopBrowserItem dashRow = window.items.Single(row => row.gameObject.activeSelf && row.details.m_nPublishedFileId == dash);
        dashRow.Upvote(true);
        Assert.Equal("1", dashRow.upVotes.text);
        window.orderBy.value = 7;
        window.SetOrderBy();
        log += ModDataTests.Run(2);
        Assert.Equal(new[] { "Crater Climb", "Crater Dash" }, ShownTitles(window));
        window.orderBy.value = 3;
        window.SetOrderBy();
        log += ModDataTests.Run(2);
        Assert.Equal(new[] { "Crater Dash", "Crater Climb" }, ShownTitles(window));
        // The rows below are picked by index: items[0] is Crater Dash and items[1] is Crater
        // Climb.
        Assert.Equal(dash, window.items[0].details.m_nPublishedFileId);
        Assert.Equal(1u, window.items[0].details.m_unVotesUp);

        // Subscribing downloads and installs the minigame for play; the favourite shows in the
        // user's own favourites list.
        window.items[1].OnClick();
        window.items[1].OnFavorite();
        // The install runs off the main thread, so frames are run until the minigame shows up
        // rather than for a fixed count.
        log += RunUntil(() => GameManager.MinigameList.Any(m => m.publishedFileId == climb.m_PublishedFileId));
        Assert.True(((EItemState)SteamUGC.GetItemState(climb)).HasFlag(EItemState.k_EItemStateInstalled));
        Assert.True(GameManager.MinigameList.Any(m => m.isWorkshop && m.publishedFileId == climb.m_PublishedFileId), log);
        window.ChangeTab(1);
        log += ModDataTests.Run(2);
        Assert.Equal(new[] { "Crater Climb" }, ShownTitles(window));
        Assert.True(!log.Contains("Exception"), log);

        // On the favourites tab the only row is Crater Climb; clicking it again unsubscribes,
        // which also takes it out of the minigame list.
        window.items[0].OnClick();
        ModDataTests.Run(2);
        Assert.False(((EItemState)SteamUGC.GetItemState(climb)).HasFlag(EItemState.k_EItemStateSubscribed));
        Assert.DoesNotContain(GameManager.MinigameList, m => m.publishedFileId == climb.m_PublishedFileId);
    }

    [Fact]
    public void AModPublishedFromTheEditorIsListedAndInstallsBackIntoTheEditor()
    {
        ModDataTests.OpenEditor();
        string modPath = Path.Combine(EditorSystem.ModFolder, "Lava Race");
        EditorSystem.Instance.CreateNewMod(modPath, PummelModType.Minigame, MinigameTemplate);
        string log = ModDataTests.RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;

        // The editor's "Publish Mod to Workshop" menu item, then the popup's publish button.
        WorkshopPopup popup = new WorkshopPopup();
        EditorPopupManager.AddPopup(popup);
        mod.workshopItem.description = "Run from the lava.";
        mod.workshopItem.visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
        // PublishMod is private, so it is reached through reflection.
        Call(popup, "PublishMod", mod);
        log += ModDataTests.Run(10);

        ulong id = mod.workshopItem.publishedFileId;
        // DefaultWorkshopID is what the item holds until a publish assigns an id.
        Assert.NotEqual(ModWorkshopItem.DefaultWorkshopID, id);
        Assert.Equal(EResult.k_EResultNone, WorkshopUIController.Instance.GetLastSubmittedItemResult());
        // A successful publish closes the popup; the manager's list is a private static and is
        // read here through reflection.
        Assert.DoesNotContain(popup, (List<EditorPopup>)typeof(EditorPopupManager).GetField("m_popups", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        Assert.True(((EItemState)SteamUGC.GetItemState(new PublishedFileId_t(id))).HasFlag(EItemState.k_EItemStateSubscribed));
        ModDataReaderWriter.LoadObjectFromJson(Path.Combine(modPath, "Data", "WorkshopItem.json"), out ModWorkshopItem saved);
        Assert.Equal(id, saved.publishedFileId);

        // Published Mods lists it, linked to the mod in the editor's folder.
        EditorSystem.Instance.GetAvailableModManager().ReadListOfAvailableMods(EditorSystem.ModFolder);
        PublishedModsPopup published = new PublishedModsPopup();
        log += ModDataTests.Run(2);
        PublishedModEntry entry = ((List<PublishedModEntry>)GetField(published, "m_publishedModEntries")).Single(e => e.GetDetails().m_nPublishedFileId.m_PublishedFileId == id);
        Assert.Equal("Lava Race", entry.GetDetails().m_rgchTitle);
        Assert.Equal("Run from the lava.", entry.GetDetails().m_rgchDescription);
        // Full paths are compared, so differences in separators or relative form do not matter.
        Assert.Equal(Path.GetFullPath(modPath), Path.GetFullPath(entry.GetLocalInstallPath()));

        // Without the local copy, its "Install to mod editor" button downloads it into the mod
        // folder, and "Open in mod editor" opens it.
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "Other"), PummelModType.Minigame);
        log += ModDataTests.RunUntilLoaded();
        EditorSystem.Instance.SaveCurrentMod();
        log += ModDataTests.Run(2);
        Directory.Delete(modPath, true);
        EditorSystem.Instance.GetAvailableModManager().ReadListOfAvailableMods(EditorSystem.ModFolder);
        published = new PublishedModsPopup();
        log += ModDataTests.Run(2);
        entry = ((List<PublishedModEntry>)GetField(published, "m_publishedModEntries")).Single(e => e.GetDetails().m_nPublishedFileId.m_PublishedFileId == id);
        Assert.Null(entry.GetLocalInstallPath());
        // The download is started directly and the popup is put in the state of a download in
        // progress, so its next frames take up the finished download.
        Assert.True(SteamUGC.DownloadItem(entry.GetDetails().m_nPublishedFileId, true));
        SetField(published, "m_disableAllButtons", true);
        SetField(published, "m_inProgressDownloadFileId", entry.GetDetails().m_nPublishedFileId);
        log += ModDataTests.Run(2);
        Assert.True(File.Exists(Path.Combine(modPath, "Data", "Meta.json")), log);
        Assert.Equal(Path.GetFullPath(modPath), Path.GetFullPath(entry.GetLocalInstallPath()));

        Call(published, "LoadModIntoEditor", entry.GetLocalInstallPath());
        log += ModDataTests.RunUntilLoaded();
        Assert.Equal("Lava Race", EditorSystem.Instance.CurrentMod.GetModName());
        Assert.Equal(id, EditorSystem.Instance.CurrentMod.workshopItem.publishedFileId);

        // The author is subscribed to the item; it is installed for play once the editor is left.
        EditorSystem.Instance.SaveCurrentMod();
        log += ModDataTests.Run(2);
        EditorSystem.Instance.ExitModEditor();
        log += RunUntil(() => GameManager.MinigameList.Any(m => m.publishedFileId == id));
        Assert.Contains(GameManager.MinigameList, m => m.publishedFileId == id);
        Assert.True(!log.Contains("Exception"), log);

        // Unsubscribed at the end, since the workshop's subscriptions outlast a run.
        WorkshopUIController.Instance.UnSubscribe(new PublishedFileId_t(id));
        ModDataTests.Run(2);
        Assert.DoesNotContain(GameManager.MinigameList, m => m.publishedFileId == id);
    }

    [Fact]
    public void BuiltInAndSubscribedModsAreInstalledAtStartForPlay()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        PublishedFileId_t id = PublishOnWorkshop("Sky Tag");
        PublishedFileId_t second = PublishOnWorkshop("Sky Race");
        // Subscribed outside the game, on the items' workshop pages.
        SteamUGC.SubscribeItem(id);
        SteamUGC.SubscribeItem(second);
        try
        {
            // This start gets a fresh data folder again, so only the subscriptions carry over.
            string log = StartTests.Start(Scenes.FirstScene, 600);
            // Seven is the five built-in mods, which count as workshop mods too, plus the two
            // subscribed ones.
            log += RunUntil(() => GameManager.MinigameList.Count(m => m.isWorkshop) >= 7);

            MinigameDefinition[] builtIn = GameManager.MinigameList.Where(m => m.isInternalMod).ToArray();
            Assert.Equal(new[] { "Aftershock Arena", "Foggy Fall", "House Hunting", "Pummel Prison", "Pummel Punch" }, builtIn.Select(m => m.minigameName).OrderBy(n => n));
            Assert.Contains(GameManager.MinigameList, m => m.isWorkshop && !m.isInternalMod && m.publishedFileId == id.m_PublishedFileId);
            Assert.True(WorkshopUIController.Instance.IsItemInstalled(id.m_PublishedFileId));
            Assert.True(!log.Contains("Failed to load mod") && !log.Contains("Error Adding Mod") && !log.Contains("Exception Installing Mod"), log);

            // Each starts as itself from the minigames-only choice: the first is played to its end,
            // the second is left for the main menu, where the vote popup asks after it.
            GameManager.partyGameMode = PartyGameMode.MinigamesOnly;
            string play = "";
            foreach (string title in new[] { "Sky Tag", "Sky Race" })
            {
                MinigameDefinition minigame = GameManager.MinigameList.Single(m => m.minigameName == title);
                // The choice window is built again for each title.
                Scenes.BuildMinigameChoiceWindow().Buttons.Single(b => b.button_text.text == title).OnButtonPress();
                Assert.Same(minigame, GameManager.CurrentMinigameDef);
                play += RunUntil(() => GameManager.Minigame != null && GameManager.Minigame.Playable);
                Assert.Equal(GameManager.GetPlayerCount(), GameManager.Minigame.GetPlayerCount());
                if (title == "Sky Tag")
                {
                    // After the results, 400 more frames take the game out of the minigame, which
                    // leaves Minigame null.
                    play += MinigameTests.RunUntilResults() + ModDataTests.Run(400);
                    Assert.Null(GameManager.Minigame);
                }
            }
            GameManager.OpenScene("MainMenu");
            MainMenuWindow window = null;
            // window keeps the last popup found, for the asserts after the wait.
            play += RunUntil(() => (window = Object.FindObjectOfType<WorkshopVotePopup>().GetComponent<MainMenuWindow>()).IsInteractable);
            Assert.Equal("Sky Race", window.GetComponent<WorkshopVotePopup>().GetModTitle());
            Assert.True(!play.Contains("Exception"), play);
        }
        finally
        {
            // The mode and the subscriptions are process-wide, so they are put back even if an
            // assert fails.
            GameManager.partyGameMode = PartyGameMode.BoardGame;
            SteamUGC.UnsubscribeItem(id);
            SteamUGC.UnsubscribeItem(second);
        }
    }

    [Fact]
    public void BackFromAWorkshopBoardThePopupAsksForAVoteOnce()
    {
        StartTests.Start(Scenes.FirstScene, 600);
        PublishedFileId_t id = PublishOnWorkshop("Volcano Board");
        // A workshop board made only as this object and set as the current map, as if the game had
        // just been played on it.
        MapDetails map = ScriptableObject.CreateInstance<MapDetails>();
        map.mapName = "Volcano Board";
        map.isWorkshop = true;
        map.publishedFileId = id.m_PublishedFileId;
        GameManager.CurMap = map;

        GameManager.OpenScene("MainMenu");
        MainMenuWindow window = null;
        string log = RunUntil(() => (window = Object.FindObjectOfType<WorkshopVotePopup>().GetComponent<MainMenuWindow>()).IsInteractable);
        Assert.True(window.IsInteractable, log);
        Assert.Equal("Volcano Board", window.GetComponent<WorkshopVotePopup>().GetModTitle());

        window.transform.Find("VoteUp").GetComponent<Button>().onClick.Invoke();
        log += RunUntil(() => window.CurState == MainMenuWindowState.Hidden);
        Assert.Equal(MainMenuWindowState.Hidden, window.CurState);
        GetUserItemVoteResult_t vote = default;
        CallResult<GetUserItemVoteResult_t> voteResult = CallResult<GetUserItemVoteResult_t>.Create((result, failure) => vote = result);
        // The vote is read back from the workshop, not from the popup.
        voteResult.Set(SteamUGC.GetUserItemVote(id));
        log += ModDataTests.Run(1);
        Assert.True(vote.m_bVotedUp);

        // Voted on in this session: it does not ask again.
        GameManager.OpenScene("MainMenu");
        // 120 frames give the popup time to show, if it were going to.
        log += ModDataTests.Run(120);
        window = Object.FindObjectOfType<WorkshopVotePopup>().GetComponent<MainMenuWindow>();
        Assert.False(window.IsInteractable);
        // Cleared so later tests do not come back from this board.
        GameManager.CurMap = null;
        Assert.True(!log.Contains("Exception"), log);
    }

    [Fact]
    public void PublishingAgainUpdatesTheSameItemWhichIsReinstalledOnLeavingTheEditor()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "Magma Run"), PummelModType.Minigame, MinigameTemplate);
        string log = ModDataTests.RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;
        WorkshopPopup popup = new WorkshopPopup();
        EditorPopupManager.AddPopup(popup);
        Call(popup, "PublishMod", mod);
        log += ModDataTests.Run(10);
        ulong id = mod.workshopItem.publishedFileId;

        // The popup opened again finds the item on the workshop and publishes an update of it.
        popup = new WorkshopPopup();
        EditorPopupManager.AddPopup(popup);
        log += ModDataTests.Run(2);
        // True once the reopened popup has found the published item on the workshop.
        Assert.True((bool)GetField(popup, "m_modIsPublishedAndPopulatedOnWorkshop"));
        mod.workshopItem.description = "Now with more magma.";
        Call(popup, "PublishMod", mod);
        log += ModDataTests.Run(10);
        Assert.Equal(id, mod.workshopItem.publishedFileId);
        SteamUGCDetails_t details = default;
        // Result index 0 is the single item asked for.
        CallResult<SteamUGCQueryCompleted_t> query = CallResult<SteamUGCQueryCompleted_t>.Create((result, failure) => SteamUGC.GetQueryUGCResult(result.m_handle, 0, out details));
        query.Set(SteamUGC.SendQueryUGCRequest(SteamUGC.CreateQueryUGCDetailsRequest(new[] { new PublishedFileId_t(id) }, 1)));
        log += ModDataTests.Run(1);
        Assert.Equal("Now with more magma.", details.m_rgchDescription);

        // Leaving the editor installs it for play, once, though it is queued twice (subscribed on
        // publishing, and reinstalled because it was updated).
        EditorSystem.Instance.SaveCurrentMod();
        log += ModDataTests.Run(2);
        EditorSystem.Instance.ExitModEditor();
        // The queue object is read once and then watched; it holds the mods still waiting to
        // install.
        Queue<PublishedFileId_t> queue = (Queue<PublishedFileId_t>)GetField(WorkshopUIController.Instance, "m_modsToInstall");
        log += RunUntil(() => queue.Count == 0 && WorkshopController.CurrentBackgroundLoadMod == null && GameManager.MinigameList.Any(m => m.publishedFileId == id));
        // Single, not just present: the second queue entry must not add a duplicate.
        Assert.Single(GameManager.MinigameList, m => m.publishedFileId == id);
        Assert.True(!log.Contains("Exception"), log);

        WorkshopUIController.Instance.UnSubscribe(new PublishedFileId_t(id));
        ModDataTests.Run(2);
    }

    [Fact]
    public void AFailedPublishShowsItsErrorAndDeletesTheBlankItemAndPublishedModsStaysFilled()
    {
        ModDataTests.OpenEditor();
        EditorSystem.Instance.CreateNewMod(Path.Combine(EditorSystem.ModFolder, "Tiny Preview"), PummelModType.Minigame, MinigameTemplate);
        string log = ModDataTests.RunUntilLoaded();
        PummelMod mod = EditorSystem.Instance.CurrentMod;
        File.WriteAllBytes(Path.Combine(mod.FullDataFolder, "Preview.jpg"), new byte[9]);
        // Published first, so Published Mods has an item of the user's to keep listing after the
        // failure.
        PublishedFileId_t listed = PublishOnWorkshop("Listed");
        EditorSystem.Instance.ValidateCurrentMod().FixAllIssues();
        // A preview under 16 bytes fails the upload; the popup, still open, deletes the item made for it.
        WorkshopPopup popup = new WorkshopPopup();
        EditorPopupManager.AddPopup(popup);
        Call(popup, "PublishMod", mod);
        // The id is set when the item is created, before the upload fails; it is kept here to
        // check the deletion, because the failure puts the mod's id back to the default.
        log += RunUntil(() => mod.workshopItem.publishedFileId != ModWorkshopItem.DefaultWorkshopID);
        PublishedFileId_t blank = new PublishedFileId_t(mod.workshopItem.publishedFileId);
        log += ModDataTests.Run(10);
        Assert.Same(popup, EditorPopupManager.CurrentPopup);
        // InvalidParam is the result the short preview leads to.
        Assert.Equal(EResult.k_EResultInvalidParam, GetField(popup, "m_lastPublishResult"));
        Assert.Equal(ModWorkshopItem.DefaultWorkshopID, mod.workshopItem.publishedFileId);

        // Published Mods, open on top, keeps the user's items listed.
        PublishedModsPopup published = new PublishedModsPopup();
        EditorPopupManager.AddPopup(published);
        log += ModDataTests.Run(10);
        Assert.Same(published, EditorPopupManager.CurrentPopup);
        List<PublishedModEntry> entries = (List<PublishedModEntry>)GetField(published, "m_publishedModEntries");
        Assert.Contains(entries, e => e.GetDetails().m_nPublishedFileId == listed);
        Assert.DoesNotContain(entries, e => e.GetDetails().m_nPublishedFileId == blank);
        Assert.True(!log.Contains("Exception"), log);
    }
}
