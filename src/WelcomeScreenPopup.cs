/*
 * Shows the editor's welcome modal: a left column of buttons that open other popups, open help
 * pages in the Steam overlay, or return to the main menu, and a right column with a banner image
 * and a "Don't show on startup" checkbox saved to PlayerPrefs. The banner's shader resource view
 * is created in the constructor and released in Close.
 */
using ImGuiNET;
using Steamworks;
using UnityEngine;

public class WelcomeScreenPopup : EditorPopup
{
    public WelcomeScreenPopup(string title)
    {
        m_title = title;
        // A stored value of 1 means the user opted out; any other value, including a missing key,
        // leaves the box unchecked.
        m_dontShowOnStartup = PlayerPrefs.GetInt("HasOptedOutOfModEditorWelcome") == 1;
        m_bannerImage = EditorSystem.Instance.WelcomeScreenHeaderImage;

        // Builds a GPU resource view for the banner texture so ImGui can draw it; Close hands the
        // view back for delayed release.
        if (m_welcomeBannerTexturePointer == System.IntPtr.Zero)
        {
            m_welcomeBannerTexturePointer = ImGui.GetTextureShaderResourceView(m_bannerImage.GetNativeTexturePtr(), true);
        }

        // With a zero relative width, this gives zero width; Draw recomputes the real size every
        // frame.
        m_popupSize = Vector2.Scale(EditorSystem.Instance.m_referenceResolution, m_popupRelativeSize);
    }

    #region Drawing

    private readonly Texture2D m_bannerImage;
    private readonly System.IntPtr m_welcomeBannerTexturePointer;

    private Vector2 m_popupSize;
    private readonly Vector2 m_popupRelativeSize = new Vector2(0f, 0.7f);

    private readonly float m_itemInnerSpacing = 4f;
    private readonly float m_hugeButtonHeight = 64f;
    private readonly float m_largeButtonHeight = 48f;
    private readonly float m_smallButtonHeight = 32f;
    private readonly float m_contentToImageRatio = 0.3f;

    private float m_mainContentAreaWidth = 0f;
    private float m_fullContentWidth = 0f;
    private float m_halfContentWidth = 0f;
    private float m_thirdContentWidth = 0f;

    public override void Draw()
    {
        bool isVisible = true;

        // The height is 70% of the reference height, and the width is set to 16:9 of that. A 1080
        // reference gives 756 × 1344.
        m_popupSize = new Vector2((EditorSystem.Instance.m_referenceResolution.y * m_popupRelativeSize.y) * 16f / 9f, EditorSystem.Instance.m_referenceResolution.y * m_popupRelativeSize.y);
        ImGui.SetNextWindowSize(m_popupSize, ImGuiCond.Always);
        ImGui.SetNextWindowPos((EditorSystem.Instance.m_referenceResolution / 2) - m_popupSize / 2, ImGuiCond.Always);

        if (ImGui.BeginPopupModal(m_title, ref isVisible,
            ImGuiWindowFlags.NoResize | ImGuiWindowFlags.NoMove | ImGuiWindowFlags.NoSavedSettings))
        {
            float contentWidth = ImGui.GetWindowContentRegionWidth();
            // The left column gets 30% of the content width minus both side paddings, and the
            // banner gets the other 70%.
            m_mainContentAreaWidth = contentWidth * m_contentToImageRatio - (ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).x * 2f);
            float bannerImageWidth = contentWidth * (1f - m_contentToImageRatio);

            ImGui.BeginChild("LeftColumn", Vector2.right * m_mainContentAreaWidth, false, ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoBackground);
            // Button widths come from the left column's own width: 4 px are trimmed, and inner
            // gaps are split between buttons. A 300 px column gives half = 146 and third ≈ 96.7.
            m_fullContentWidth = ImGui.GetWindowContentRegionWidth() - 4f;
            m_halfContentWidth = (m_fullContentWidth - m_itemInnerSpacing) / 2f;
            m_thirdContentWidth = (m_fullContentWidth - m_itemInnerSpacing * 2f) / 3f;

            DrawMainContent();
            ImGui.EndChild();

            // Moves the cursor past the left column and its padding, and down by four paddings,
            // before starting the banner column.
            ImGui.ImGuiSetCursorPos(new Vector2(m_mainContentAreaWidth + (ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).x * 2f), 4f * ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).y));
            ImGui.BeginChild("RightColumn", new Vector2(bannerImageWidth * 1f + ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).x, 0), false, ImGuiWindowFlags.NoBackground);
            ImGui.Image(m_welcomeBannerTexturePointer, new Vector2(bannerImageWidth + ImGui.GetStyleVec2(ImGuiStyleVar.WindowPadding).x, ImGui.GetWindowSize().y));
            // The checkbox sits 32 px above the bottom of the banner on a rounded rectangle in the
            // popup background colour, so it stays readable over the image.
            Vector2 position = ImGui.GetWindowPos() + new Vector2(ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x, ImGui.GetWindowSize().y - 32f);
            ImGui.DrawRectFilled(position - new Vector2(ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x + 1, ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x + 3), position + new Vector2(180f, 32f), ImGui.GetStyleColorVec4(ImGuiCol.PopupBg), 4f, ImDrawCornerFlags.TopRight);
            ImGui.SetCursorScreenPos(position);
            bool oldValue = m_dontShowOnStartup;
            ImGui.Checkbox("Don't show on startup", ref m_dontShowOnStartup);
            // PlayerPrefs is written only on the frame the checkbox changes.
            if (oldValue != m_dontShowOnStartup)
            {
                PlayerPrefs.SetInt("HasOptedOutOfModEditorWelcome", m_dontShowOnStartup ? 1 : 0);
            }
            ImGui.EndChild();

            EndPopup();
        }
    }

    void DrawMainContent()
    {
        ImGui.TextWrapped("Welcome to the Pummel Party Mod Editor. Here you can create your own minigames and game boards!");
        ImGui.TextWrapped("Once you have created something, you can publish it to the steam workshop for others to download and play.");
        ImGui.Separator();

        ImGui.Text("Open a new or existing project:");
        if (ImGui.Button("\uF15B New mod", new Vector2(m_halfContentWidth, m_hugeButtonHeight)))
        {
            EditorPopupManager.AddPopup(new NewModPopup("Create a new mod"));
        }

        ImGui.SameLine();

        if (ImGui.Button("\uF07B Load mod", new Vector2(m_halfContentWidth, m_hugeButtonHeight)))
        {
            EditorPopupManager.AddPopup(new LoadModPopup("Load a saved mod"));
        }
        ImGui.Separator();

        if (ImGui.Button("\uF7D9 Published Mods", new Vector2(m_fullContentWidth, m_largeButtonHeight)))
        {
            EditorPopupManager.AddPopup(new PublishedModsPopup());
        }

        ImGui.NewLine();
        ImGui.TextWrapped("Check the resources below to learn how to bring your idea to life. You can also access these links at any time from the Help menu.");

        // Above 100% UI zoom, the longer button labels break onto two lines to fit.
        bool isLargeText = EditorSystem.Instance.CurrentUIZoomPercent > 100;

        string howToStartString = "\uF0EB How to" + (isLargeText ? "\n" : " ") + "get started";
        string readWikiString = "\uF518 Read" + (isLargeText ? "\n" : " ") + "the wiki";
        string askForHelpString = "\uF4AD Ask for help on" + (isLargeText ? "\n" : " ") + "the discussion forum";
        string browseWorkshopString = "\uF7D9 Browse Steam Workshop";
        string returnToMenuString = "\uF2F5 Return to main menu";

        if (ImGui.Button(howToStartString, new Vector2(m_halfContentWidth, m_largeButtonHeight)))
        {
            SteamFriends.ActivateGameOverlayToWebPage("https://workshop.modding-hub.example/wiki/Introduction_to_the_Mod_Editor", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }
        ImGui.SameLine();
        if (ImGui.Button(readWikiString, new Vector2(m_halfContentWidth, m_largeButtonHeight)))
        {
            SteamFriends.ActivateGameOverlayToWebPage("https://workshop.modding-hub.example/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }

        if (ImGui.Button(askForHelpString, new Vector2(m_fullContentWidth, m_largeButtonHeight)))
        {
            SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/workshop/discussions/?appid=YOUR_STEAM_APP_ID", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }
        if (ImGui.Button(browseWorkshopString, new Vector2(m_fullContentWidth, m_largeButtonHeight)))
        {
            SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/YOUR_STEAM_APP_ID/workshop/", EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default);
        }
        ImGui.Separator();

        if (ImGui.Button(returnToMenuString, new Vector2(m_fullContentWidth, m_largeButtonHeight)))
        {
            // The editor object is destroyed before the main menu scene is opened.
            UnityEngine.Object.Destroy(EditorSystem.Instance.gameObject);
            GameManager.OpenScene("MainMenu");
        }
        ImGui.Separator();
    }
    private bool m_dontShowOnStartup;

    #endregion

    /// <summary>
    /// Releases the banner's resource view through the editor's delayed release before the base
    /// close runs.
    /// </summary>
    public override void Close()
    {
        EditorSystem.Instance.DelayedReleaseTextureShaderResourceView(m_welcomeBannerTexturePointer, null);
        base.Close();
    }
}
