using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The workshop's scene objects: the WorkshopUIController of the first scene (with its download
/// bar, install messages and vote popup), which lives for the whole run, and the workshop's part of
/// the main menu.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The WorkshopUIController with its download bar, its install messages and the vote popup
    /// that asks to rate a workshop board or minigame after it was played (kept with the controller
    /// for the whole run, as it hears the board's events and the return to the main menu).
    /// </summary>
    private static void BuildWorkshopUI()
    {
        GameObject ui = new GameObject("WorkshopUI", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
        ui.GetComponent<CanvasGroup>().alpha = 0f;

        GameObject bar = new GameObject("DownloadBar", typeof(RectTransform));
        bar.transform.SetParent(ui.transform, false);
        RawImage preview = AddUIChild<RawImage>(bar, "Preview");

        WorkshopInstallMessageElement[] messages = new WorkshopInstallMessageElement[3];
        for (int i = 0; i < messages.Length; i++)
        {
            GameObject message = new GameObject("InstallMessage" + i, typeof(RectTransform), typeof(CanvasGroup));
            message.transform.SetParent(ui.transform, false);
            message.SetActive(false);
            messages[i] = message.AddComponent<WorkshopInstallMessageElement>();
            SetField(messages[i], "m_canvasGroup", message.GetComponent<CanvasGroup>());
            FillChildren(messages[i]);
        }

        WorkshopUIController controller = ui.AddComponent<WorkshopUIController>();
        controller.canvasGroup = ui.GetComponent<CanvasGroup>();
        controller.progressBarParent = bar;
        controller.progressBar = AddUIChild<Image>(bar, "Progress");
        controller.downloadText = AddUIChild<Text>(bar, "Text");
        controller.previewImage = preview;
        controller.previewImageTransform = (RectTransform)preview.transform;
        controller.defaultImage = new Texture2D(2, 2) { name = "DefaultPreview" };
        SetField(controller, "m_installElements", messages);

        GameObject vote = new GameObject("WorkshopVotePopup", typeof(RectTransform), typeof(CanvasGroup), typeof(MainMenuWindow));
        vote.transform.SetParent(ui.transform, false);
        vote.AddComponent<WorkshopVotePopup>();
        WorkshopVotePopupUI voteUI = vote.AddComponent<WorkshopVotePopupUI>();
        SetField(voteUI, "m_upvoteButton", AddPopupButton(vote, "VoteUp", MainMenuButtonEventType.VoteUpWorkshopPopup));
        SetField(voteUI, "m_downvoteButton", AddPopupButton(vote, "VoteDown", MainMenuButtonEventType.VoteDownWorkshopPopup));
        SetField(voteUI, "m_closeButton", AddPopupButton(vote, "Close", MainMenuButtonEventType.ExitWorkshopPopup));
        SetField(voteUI, "m_upvoteImages", new[] { AddUIChild<RectTransform>(vote, "UpvoteIcon").gameObject });
        SetField(voteUI, "m_downvoteImages", new[] { AddUIChild<RectTransform>(vote, "DownvoteIcon").gameObject });
        SetField(voteUI, "m_upvoteBorderImages", new[] { AddUIChild<Image>(vote, "UpvoteBorder") });
        SetField(voteUI, "m_downvoteBorderImages", new[] { AddUIChild<Image>(vote, "DownvoteBorder") });
        FillChildren(voteUI);
    }

    private static T AddUIChild<T>(GameObject parent, string name) where T : Component
    {
        return UIObject(name, parent.transform, typeof(T)).GetComponent<T>();
    }

    private static Button AddPopupButton(GameObject popup, string name, MainMenuButtonEventType eventType)
    {
        Button button = AddUIChild<Button>(popup, name);
        button.gameObject.AddComponent<WorkshopPopupButton>().OnClickEvent = eventType;
        return button;
    }

    /// <summary>
    /// The workshop's part of the main menu: the object that tells the vote popup the game is back
    /// in the main menu, and the browser window, hidden until its button shows it, with ten rows,
    /// the page buttons, the search field, the order, sort and list choices, the type toggles and
    /// the two tabs.
    /// </summary>
    private static void BuildWorkshopMenu(MainMenuUIController menu)
    {
        new GameObject("MainMenuSceneController").AddComponent<MainMenuSceneController>();

        GameObject window = new GameObject("WorkshopWindow", typeof(RectTransform), typeof(CanvasGroup), typeof(MainMenuWindow));
        window.transform.SetParent(menu.transform, false);
        window.GetComponent<CanvasGroup>().alpha = 0f;
        WorkshopWindowManager manager = window.AddComponent<WorkshopWindowManager>();

        manager.items = new WorkshopBrowserItem[10];
        for (int i = 0; i < manager.items.Length; i++)
        {
            GameObject row = new GameObject("Item" + i, typeof(RectTransform));
            row.transform.SetParent(window.transform, false);
            manager.items[i] = row.AddComponent<WorkshopBrowserItem>();
            FillChildren(manager.items[i]);
        }

        manager.lastPageBtn = AddUIChild<BasicButton>(window, "LastPage");
        manager.nextPageBtn = AddUIChild<BasicButton>(window, "NextPage");
        manager.pageTxt = AddUIChild<Text>(window, "Page");
        manager.searchText = AddUIChild<InputField>(window, "Search");
        manager.orderBy = AddDropdown(window, "OrderBy", 8);
        manager.personalSortBy = AddDropdown(window, "SortBy", 6);
        manager.listType = AddDropdown(window, "ListType", 8);
        manager.orderByRoot = manager.orderBy.gameObject;
        manager.sortByRoot = manager.personalSortBy.gameObject;
        manager.listTypeRoot = manager.listType.gameObject;
        manager.searchRoot = manager.searchText.gameObject;
        manager.sortByRoot.SetActive(false);
        manager.listTypeRoot.SetActive(false);
        manager.noResultsText = new GameObject("NoResults");
        manager.noResultsText.transform.SetParent(window.transform, false);
        manager.allToggle = AddUIChild<Toggle>(window, "All");
        manager.minigameToggle = AddUIChild<Toggle>(window, "Minigames");
        manager.itemToggle = AddUIChild<Toggle>(window, "Items");
        manager.boardMapToggle = AddUIChild<Toggle>(window, "Boards");
        manager.boardSpaceToggle = AddUIChild<Toggle>(window, "BoardSpaces");
        foreach (Toggle toggle in new[] { manager.allToggle, manager.minigameToggle, manager.itemToggle, manager.boardMapToggle, manager.boardSpaceToggle })
        {
            toggle.isOn = true;
        }
        manager.tabBgs = new[] { AddUIChild<Image>(window, "AllTab"), AddUIChild<Image>(window, "YoursTab") };
        manager.personalGroup = AddUIChild<CanvasGroup>(window, "Personal");

        SetField(menu, "m_workshopWindowManager", manager);
    }

    private static Dropdown AddDropdown(GameObject parent, string name, int optionCount)
    {
        Dropdown dropdown = AddUIChild<Dropdown>(parent, name);
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        for (int i = 0; i < optionCount; i++)
        {
            options.Add(new Dropdown.OptionData());
        }
        dropdown.options = options;
        return dropdown;
    }
}
