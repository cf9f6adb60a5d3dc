/*
 * Implements an editor asset browser with a folder tree on the left and a grid of folder and asset
 * previews on the right. It also has a search bar that fills a result list over several frames
 * through a coroutine. Init builds a fixed tree from the enabled workshop assets, while the custom
 * tree is rebuilt from EditorSystem add, remove and load events. Update handles keys and the
 * rename state each frame. Draw then lays out the panes and reacts to clicks, drops and shortcuts,
 * sharing state with Update through fields such as m_dKeyPressed and m_openContextPopup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using ImGuiNET;

public class FileBrowserWidget : EditorWidget
{

    /// <summary>
    /// Shared ID that Draw uses both to open the context menu on right-click and to begin drawing
    /// it on later frames.
    /// </summary>
    private const string m_popupName = "AssetBrowserContextMenu";
    /// <summary>
    /// Set by DrawAsset when an asset is right-clicked. Later in the same Draw call, the
    /// window-level click handler reads it so that clicking an asset does not immediately deselect
    /// it, then resets it.
    /// </summary>
    private bool m_openContextPopup = false;

    private readonly EditorSelectionManager m_selectionManager;

    private bool m_isRenamingSelectedAsset = false;
    private ModAssetExternal m_assetBeingRenamed;
    /// <summary>
    /// Requests keyboard focus for the rename field once. DrawAsset clears it after the asset being
    /// renamed has been drawn, so focus is not grabbed again on later frames.
    /// </summary>
    private bool m_keyboardFocusThisFrame = false;

    private VisualScripting.FilterFolder m_rootInternalFolder = new VisualScripting.FilterFolder("Assets");
    private VisualScripting.FilterFolder m_rootCustomFolder = new VisualScripting.FilterFolder("Custom");
    private VisualScripting.FilterFolder m_curSelectedFolder = null;
    /// <summary>
    /// One-shot scroll request, consumed and cleared by ScrollToFolderIfSelectedThisFrame while the
    /// tree is drawn.
    /// </summary>
    private VisualScripting.FilterFolder m_selectedFolderToScrollToThisFrame = null;

    /// <summary>
    /// Preview pixel sizes, indexed in step with m_assetFontSizes, so both arrays must keep the
    /// same length. The default index 3 gives 80 px previews at font scale 0.8.
    /// </summary>
    private int[] m_assetSizes = new int[] { 32, 48, 64, 80, 96, 112, 128, 160 };
    private float[] m_assetFontSizes = new float[] { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1, 1.1f, 1.2f };
    private int m_selectedAssetSizeIndex = 3;

    private string m_searchInput = "";
    /// <summary>
    /// Query the current search results were built for. Draw restarts the search only when
    /// m_searchInput differs from it.
    /// </summary>
    private string m_lastSearchInput = "";

    private Coroutine m_searchRoutine = null;
    private List<ModAsset> m_searchResults = new List<ModAsset>();
    /// <summary>
    /// Types allowed in results from the current mod's assets. Matches from EditorSystem's asset
    /// list are not filtered by type.
    /// </summary>
    Type[] m_searchTypes = new Type[] { typeof(PummelProp), typeof(PummelPrefab), typeof(Material), typeof(Mesh), typeof(AudioClip), typeof(Texture2D) };

    /// <summary>
    /// Payload type under which dragged assets carry their guid.
    /// </summary>
    private static readonly string m_dragDropID = "ASSETS";
    
    static readonly Vector2 m_folderStartUV = new(1f, 0f);
    static readonly Vector2 m_folderEndUV = new(0f, 1f);
    /// <summary>
    /// Added to the icon size when DrawFolder estimates whether another item still fits on the
    /// current row.
    /// </summary>
    static readonly Vector2 m_folderTextOffset = new(0f, 22f);
    
    static readonly Vector4 m_folderColor = new(0.8f, 0.8f, 0.8f, 0.8f);
    static readonly Vector4 m_prefabFolderColor = new(0.58039216f, 0.6509804f, 0.8352941f, 1f);
    static readonly Vector4 m_audioFolderColor = new(1f, 0.8862745f, 0.73333335f, 1f);
    static readonly Vector4 m_shaderFolderColor = new(0.50980395f, 0.45490196f, 0.38431373f, 1f);
    static readonly Vector4 m_textureFolderColor = new(0.69803923f, 0.8235294f, 0.7176471f, 1f);
    static readonly Vector4 m_materialFolderColor = new(0.89411765f, 0.7921569f, 0.8862745f, 1f);
    static readonly Vector4 m_propFolderColor = new(0.6f, 0.6862745f, 0.7764706f, 1f);

    /// <summary>
    /// Captured in Update because Draw reads it for the Ctrl+D duplicate shortcut.
    /// </summary>
    private bool m_dKeyPressed = false;

    public FileBrowserWidget()
    {
        WidgetName = "\uF07B  Asset Browser";
        // The selection manager is fetched once, so EditorSystem.Instance must already exist when
        // the widget is constructed.
        m_selectionManager = EditorSystem.Instance.GetSelectionManager();
    }

    public override void Init()
    {
        // Restores the zoom level saved by SetAssetPreviewSizeIndex, falling back to the field's
        // default of 3.
        m_selectedAssetSizeIndex = PlayerPrefs.GetInt("FileBrowserPreviewImageScaleIndex", m_selectedAssetSizeIndex);

        base.Init();
        
        // Only enabled workshop assets go into the fixed "Assets" tree, and that tree is not
        // rebuilt when a new mod loads.
        foreach (var asset in WorkshopController.Instance.Assets.assets)
        {
            if (asset.enabled == false) continue;
            m_rootInternalFolder.PlaceNode(asset);
        }

        // Icons and colours are computed after all nodes are placed, so each folder can see its
        // contents.
        m_rootInternalFolder.FindIconAndColor();
        m_rootCustomFolder.FindIconAndColor();
        SelectFolder(m_rootInternalFolder);

        EditorSystem.Instance.OnAddAsset += OnAddAsset;
        EditorSystem.Instance.OnRemoveAsset += OnRemoveAsset;
        EditorSystem.Instance.OnBeforeLoadNewMod += OnBeforeLoadNewMod;
    }

    /// <summary>
    /// Seeds the editable buffer with the current name and requests focus for the text field on the
    /// next draw of this asset.
    /// </summary>
    public void StartAssetRename(ModAssetExternal asset)
    {
        m_isRenamingSelectedAsset = true;
        asset.TempRenameString = asset.name;
        m_assetBeingRenamed = asset;
        m_keyboardFocusThisFrame = true;
    }

    public bool IsRenamingAsset()
    {
        return m_isRenamingSelectedAsset;
    }

    /// <summary>
    /// Commits the rename on Enter, when the selection moves to another asset, or when the widget
    /// loses focus.
    /// </summary>
    private void RunFinishAssetRenameChecks()
    {
        if (m_isRenamingSelectedAsset)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) ||
                m_selectionManager.GetSelectedAsset() != m_assetBeingRenamed || !IsFocused)
            {
                EndAssetRenaming();
            }
        }
    }

    /// <summary>
    /// Applies the edited buffer through Rename and clears the rename state. Callers only reach it
    /// while a rename is in progress.
    /// </summary>
    public void EndAssetRenaming()
    {
        m_isRenamingSelectedAsset = false;
        m_assetBeingRenamed.Rename(m_assetBeingRenamed.TempRenameString);
        m_assetBeingRenamed = null;
    }

    /// <summary>
    /// Time-sliced search. It clears the old results, then scans the current mod's assets in one
    /// pass with type filtering. After that it scans EditorSystem's assets without type filtering,
    /// yielding to the next frame whenever about 4 ms have passed. The 512-result cap is checked
    /// only in the second loop, after each addition.
    /// </summary>
    private IEnumerator SearchRoutine()
    {
        m_searchResults.Clear();
        // Recorded first, so Draw does not restart this routine on the next frame while it is
        // still running.
        m_lastSearchInput = m_searchInput;
        var sw = new Stopwatch();
        sw.Start();
        var maxResultCount = 512;
        foreach (var asset in EditorSystem.Instance.CurrentMod.Assets.assets)
        {
            SearchFilterAsset(asset, true);
        }
        foreach (var asset in EditorSystem.Instance.Assets.assets)
        {
            if (sw.ElapsedMilliseconds >= 4L)
            {
                yield return null;
                sw.Restart();
            }

            SearchFilterAsset(asset, false);

            if (m_searchResults.Count >= maxResultCount)
                break;
        }
    }

    private void SearchFilterAsset(ModAsset asset, bool filterTypes)
    {
        if (asset == null)
            return;

        // m_searchInput is already lowercased by DrawSearchBox, so lowercasing the name makes the
        // substring match case-insensitive. For example, "Rock" matches a query of "ro". HasTag is
        // passed the lowercased query as is.
        if (asset.UIName.ToLower().Contains(m_searchInput) || asset.HasTag(m_searchInput))
        {
            // When filtering by type, a match is kept only if its AssetType appears exactly in
            // m_searchTypes. The scan is linear over the six entries.
            if (filterTypes)
            {
                bool contains = false;
                for (int k = 0; k < m_searchTypes.Length; ++k)
                {
                    if (m_searchTypes[k] == asset.AssetType)
                    {
                        contains = true;
                        break;
                    }
                }
                if (!contains)
                    return;
            }
            m_searchResults.Add(asset);
        }
    }

    public override void Update()
    {
        base.Update();

        // Stored each frame so Draw can combine it with the Control key state when checking for
        // the duplicate shortcut.
        m_dKeyPressed = Input.GetKeyDown(KeyCode.D);

        RunFinishAssetRenameChecks();

        // F2 toggles rename mode: it commits a rename in progress, otherwise it starts renaming
        // the selected asset if there is one.
        if (Input.GetKeyDown(KeyCode.F2))
        {
            if (IsRenamingAsset())
            {
                EndAssetRenaming();
            }
            else if (m_selectionManager.GetSelectedAsset() != null)
            {

                StartAssetRename(m_selectionManager.GetSelectedAsset());
            }

            return;
        }
    }

    public override void Draw()
    {
        // A search starts only for a non-blank query that has changed. Any routine still running
        // for an older query is stopped first, so only one routine writes m_searchResults at a
        // time.
        if (!string.IsNullOrWhiteSpace(m_searchInput) && m_searchInput != m_lastSearchInput)
        {
            if (m_searchRoutine != null)
            {
                GameManager.StopCoroutine(m_searchRoutine);
            }

            m_searchRoutine = GameManager.DoCoroutine(SearchRoutine());
        }

        // EndWindow is still called when the window is hidden or no mod is loaded, keeping the
        // Begin and End calls paired.
        if (!BeginWindow(ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoScrollWithMouse) || EditorSystem.Instance.CurrentMod == null || !EditorSystem.Instance.CurrentMod.IsLoaded)
        {
            EndWindow();
            return;
        }

        if (ImGui.BeginPopup(m_popupName, ImGuiWindowFlags.NoSavedSettings))
        {
            // A right-click while the menu is open closes it. The window-level click handler below
            // can then reopen it at the new spot.
            if (ImGui.IsMouseClicked(ImGuiMouseButton.Right)) ImGui.CloseCurrentPopup();

            EditorSystem.Instance.DoAssetContextMenu();
            ImGui.EndPopup();
        }

        // The tree pane takes a quarter of the content width and the file pane three quarters.
        ImGui.BeginChild("FileBrowserFolderTree", new Vector2(ImGui.GetWindowContentRegionWidth() * 0.25f, 0),
            true,
            ImGuiWindowFlags.AlwaysVerticalScrollbar | ImGuiWindowFlags.AlwaysUseWindowPadding);

        
        // Queried inside the tree child, but the RootAndChildWindows flags cover the whole widget
        // window. RunFinishAssetRenameChecks relies on IsFocused.
        IsFocused = ImGui.IsWindowFocused(ImGuiFocusedFlags.RootAndChildWindows);
        IsHovered = ImGui.IsWindowHovered(ImGuiHoveredFlags.ChildWindows | ImGuiHoveredFlags.RootWindow | ImGuiHoveredFlags.AllowWhenBlockedByPopup);

        DrawNodeRecursive(m_rootCustomFolder);
        DrawNodeRecursive(m_rootInternalFolder);

        ImGui.EndChild();

        ImGui.SameLine(0);

        ImGui.BeginChild("FileBrowserContainer", new Vector2(ImGui.GetWindowContentRegionWidth() * 0.75f, 0), true,
            ImGuiWindowFlags.NoScrollbar);

        ImGui.BeginChild("SearchBar", new Vector2(0, 32), true, ImGuiWindowFlags.NoScrollbar);

        DrawNavigateUpFolderButton();
        ImGui.SameLine(0);
        DrawZoomButtons();
        ImGui.SameLine(0);
        DrawAddCustomAssetButton();
        ImGui.SameLine(0);
        DrawSearchBox();

        ImGui.EndChild();

        ImGui.BeginChild("FileBrowserFiles", new Vector2(0, 0), true,
            ImGuiWindowFlags.AlwaysVerticalScrollbar | ImGuiWindowFlags.AlwaysUseWindowPadding);
        // The font scale follows the zoom level, so labels shrink and grow with the previews. It
        // is reset to 1 once the files are drawn.
        ImGui.SetWindowFontScale(m_assetFontSizes[m_selectedAssetSizeIndex]);
        
        // A blank query shows the selected folder's contents; otherwise the current search results
        // are shown, even while the routine is still filling them.
        if (string.IsNullOrWhiteSpace(m_searchInput))
        {
            DrawSelectedFolder(m_curSelectedFolder, Vector2.one * m_assetSizes[m_selectedAssetSizeIndex]);
        }
        else
        {
            foreach (var asset in m_searchResults)
            {
                DrawAsset(asset);
            }
        }

        ImGui.SetWindowFontScale(1);

        ImGui.EndChild();
        ImGui.EndChild();
        

        // The drop target is the last item submitted, the file container child. Dropping a
        // hierarchy object here turns it into a new prefab.
        if (ImGui.BeginDragDropTarget())
        {
            IsDragTarget = true;
            
            if (ImGui.AcceptDragDropPayloadInt("HIERARCHY", out var intPayload, out var _))
            {
                var payloadTrans = EditorSystem.Instance.HierarchyWidget.GetPayloadTransform(intPayload);
                if (payloadTrans != null)
                {
                    var payloadGo = payloadTrans.gameObject;
                    // Includes inactive children, so a hidden prefab instance or board space
                    // anywhere in the dragged subtree also blocks prefab creation.
                    var modPrefabInstanceCount = payloadGo.GetComponentsInChildren<ModPrefabInstance>(true).Length;
                    var modBoardSpaceCount = payloadGo.GetComponentsInChildren<ModBoardSpace>(true).Length;
                    if (modPrefabInstanceCount == 0 && modBoardSpaceCount == 0)
                    {
                        var modTransform = payloadGo.GetComponent<ModTransform>();
                        EditorSystem.Instance.CreateNewPrefab(modTransform);
                    }
                    else
                    {
                        EditorPopupManager.AddPopup(new MessagePopup("Cannot create prefab containing Prefab Instance or Board Space components.", MessagePopupType.Error));
                    }
                }
            }
            ImGui.EndDragDropTarget();
        }

        // A click anywhere in the widget deselects the asset, unless DrawAsset just flagged a
        // right-click on an asset this frame. A right-click also opens the context menu.
        if (ImGui.IsMouseClicked(ImGuiMouseButton.Left) || ImGui.IsMouseClicked(ImGuiMouseButton.Right))
        {
            if (ImGui.IsWindowHovered(ImGuiHoveredFlags.RootAndChildWindows))
            {
                if (m_openContextPopup == false)
                {
                    m_selectionManager.DeselectSelectedAsset();
                }
                m_openContextPopup = false;
                if (ImGui.IsMouseClicked(ImGuiMouseButton.Right)) ImGui.OpenPopup(m_popupName);
            }
        }

        // Shortcuts act only when focus is in a child pane, not in the root window itself. Delete
        // is ignored while an asset is being renamed, so the key can edit the name.
        if (ImGui.IsWindowFocused(ImGuiFocusedFlags.ChildWindows) &&
            !ImGui.IsWindowFocused(ImGuiFocusedFlags.RootWindow))
        {
            if (EditorSystem.Instance.deleteClicked && m_assetBeingRenamed == null)
            {
                EditorSystem.Instance.DeleteSelectedAsset();
            }
            
            if (EditorSystem.Instance.leftControlDown && m_dKeyPressed && m_selectionManager.IsAnAssetSelected())
            {
                var assetPath = m_selectionManager.GetSelectedAsset().filePath;
                EditorSystem.Instance.CurrentMod.AddDuplicatedAsset(assetPath);
            }
        }

        EndWindow();
    }

    private void DrawNodeRecursive(VisualScripting.FilterFolder node)
    {
        // The Leaf flag on folders without subfolders removes their expand arrow. OpenOnArrow lets
        // a click on the label select a folder without toggling it.
        var noChildren = node.children == null || node.children.Count == 0;
        
        ImGuiTreeNodeFlags treeNodeFlags = ImGuiTreeNodeFlags.OpenOnArrow;
        if (noChildren)
            treeNodeFlags |= ImGuiTreeNodeFlags.Leaf;
        if (m_curSelectedFolder == node)
            treeNodeFlags |= ImGuiTreeNodeFlags.Selected;

        // Forces open the direct parent of the selected folder, so the selection is visible after
        // navigating from the file pane.
        if (node.children.ContainsValue(m_curSelectedFolder))
        {
            ImGui.SetNextItemOpen(true, ImGuiCond.Always);
        }

        ScrollToFolderIfSelectedThisFrame(node);
        var treeOpen = ImGui.TreeNodeEx(node.nameWithIcon, treeNodeFlags);

        // Left or right click selects the folder and clears the search, so the file pane shows
        // that folder instead of results.
        if (ImGui.IsItemClicked(ImGuiMouseButton.Left, ImGuiHoveredFlags.AllowWhenBlockedByPopup) || ImGui.IsItemClicked(ImGuiMouseButton.Right, ImGuiHoveredFlags.AllowWhenBlockedByPopup))
        {
            SelectFolder(node);
            m_searchInput = "";
        }

        if (treeOpen)
        {
            if (!noChildren)
            {
                foreach (var child in node.children)
                {
                    DrawNodeRecursive(child.Value);
                }
            }

            ImGui.TreePop();
        }
    }

    #region UserInterface
    /// <summary>
    /// Looks only at direct children of the custom root. Unknown names leave the selection
    /// unchanged.
    /// </summary>
    public void SetSelectedCustomFolder(string folderName)
    {
        if (m_rootCustomFolder.children.Keys.Contains(folderName))
        {
            SelectFolder(m_rootCustomFolder.children[folderName]);
        }
    }

    /// <summary>
    /// Maps both engine types and their wrapper types to one tint. Unmatched types, including null,
    /// get the default folder colour.
    /// </summary>
    public Vector4 GetColorOfType(Type type)
    {
        if (type == typeof(Prop) || type == typeof(PummelProp))
            return m_propFolderColor;
        else if (type == typeof(Texture2D) || type == typeof(PummelTexture))
            return m_textureFolderColor;
        else if (type == typeof(PummelPrefab))
            return m_prefabFolderColor;
        else if (type == typeof(AudioClip) || type == typeof(PummelAudioClip))
            return m_audioFolderColor;
        else if (type == typeof(Material) || type == typeof(PummelMaterial))
            return m_materialFolderColor;
        else if (type == typeof(Shader))
            return m_shaderFolderColor;

        return m_folderColor;
    }
    /// <summary>
    /// Draws subfolders first, then the folder's own assets. Every object in folder.objects must be
    /// a ModAsset, or Cast throws InvalidCastException.
    /// </summary>
    public void DrawSelectedFolder(VisualScripting.FilterFolder folder, Vector2 size)
    {
        foreach (var child in folder.children)
        {
            Vector4 color = m_folderColor;
            IntPtr iconPtr = EditorSystem.Instance.GetFolderIconPtr(null);
            // A subfolder's icon and tint come from its first object. When that object's type is
            // exactly ModAsset, its AssetType is used instead. Empty subfolders keep the null-type
            // icon and the default colour.
            if (child.Value.objects.Count > 0)
            {
                var o = child.Value.objects[0];
                var t = o.GetType();
                if (t == typeof(ModAsset))
                    t = (o as ModAsset).AssetType;

                iconPtr = EditorSystem.Instance.GetFolderIconPtr(t);
                color = GetColorOfType(t);
            }

            DrawFolder(child.Value.name, size, color, iconPtr);
            // Double-clicking a subfolder opens it in the file pane.
            if (ImGui.IsItemHovered() && ImGui.IsMouseDoubleClicked(ImGuiMouseButton.Left))
            {
                SelectFolder(child.Value);
            }
        }

        foreach (var asset in folder.objects.Cast<ModAsset>())
        {
            DrawAsset(asset);
        }

    }
    public void DrawNavigateUpFolderButton()
    {
        var originalColor = ImGui.GetStyleColorVec4(ImGuiCol.Text);
        var disabledColor = ImGui.GetStyleColorVec4(ImGuiCol.TextDisabled);

        // At a root folder there is no parent, so the button is shown greyed out and made
        // unclickable. Both pushes are popped below, whether or not it was clicked.
        var disabled = m_curSelectedFolder.parent == null;

        ImGui.PushStyleColor(ImGuiCol.Text, disabled ? disabledColor : originalColor);
        ImGui.PushItemFlag(ImGuiItemFlags.Disabled, disabled);

        if (ImGui.Button("\uF357"))
        {
            SelectFolder(m_curSelectedFolder.parent);
        }

        ImGui.PopStyleColor();
        ImGui.PopItemFlag();
    }

    private void DrawAddCustomAssetButton()
    {
        ImGui.Dummy(new Vector2(16, 0));
        ImGui.SameLine(0);

        // Without a current mod the button is drawn in its disabled state and its popup cannot
        // open.
        var notInMainMenu = EditorSystem.Instance.CurrentMod != null;
        ImGui.StartButtonStatus(notInMainMenu);
        ImGui.Button($"Import Asset");
        ImGui.EndButtonStatus(notInMainMenu);
        // The popup is bound to a left-click on the preceding button, acting as a drop-down menu.
        if (notInMainMenu && ImGui.BeginPopupContextItem("AddCustomAssetPopup", ImGuiMouseButton.Left))
        {
            if (ImGui.MenuItem("Cancel"))
                ImGui.CloseCurrentPopup();

            ImGui.Separator();

            EditorSystem.Instance.DrawAssetImportButton("\uF03E  Texture", "png,jpg,jpeg", "Textures");
            EditorSystem.Instance.DrawAssetImportButton("\uF6CF  Mesh", "obj", "Props");
            EditorSystem.Instance.DrawAssetImportButton("\uF001  Audio", "wav", "Audio");

            ImGui.EndPopup();
        }
    }

    void DrawZoomButtons()
    {
        ImGui.Dummy(new Vector2(8, 0));
        ImGui.SameLine(0);
        // Zoom out and zoom in step the size index by one. SetAssetPreviewSizeIndex clamps it.
        if (ImGui.Button("\uF010", new Vector2(28, 0)))
        {
            SetAssetPreviewSizeIndex(m_selectedAssetSizeIndex - 1);
        }
        ImGui.SameLine(0);
        if (ImGui.Button("\uF00E", new Vector2(28, 0)))
        {
            SetAssetPreviewSizeIndex(m_selectedAssetSizeIndex + 1);
        }
    }

    private void SetAssetPreviewSizeIndex(int index)
    {
        // Clamped to 0..7 for the eight sizes, so repeated clicks at either end have no effect.
        // The value is saved under the key Init reads.
        m_selectedAssetSizeIndex = Mathf.Clamp(index, 0, m_assetSizes.Length - 1);
        PlayerPrefs.SetInt("FileBrowserPreviewImageScaleIndex", m_selectedAssetSizeIndex);
    }

    private void DrawSearchBox()
    {
        // Places the search group about 320 px from the pane's right edge, which leaves room for
        // the spacer, icon and 256 px field.
        ImGui.ImGuiSetCursorPosX(ImGui.GetWindowSize().x - 320);

        ImGui.Dummy(new Vector2(32, 0));
        ImGui.SameLine(0);
        ImGui.Text("\uF002");
        ImGui.SameLine(0);
        ImGui.PushItemWidth(256);
        ImGui.InputTextField("##Search", ref m_searchInput, "Search...", ImGuiInputTextFlags.None);
        // Lowercased every frame, so searches are case-insensitive and a query change is detected
        // against the lowercase form.
        m_searchInput = m_searchInput.ToLower();
        ImGui.PopItemWidth();

        ImGui.Separator();
        ImGui.Dummy(new Vector2(0, 2));

    }
    #endregion

    public static void DrawFolder(string name, Vector2 size, Vector4 color, IntPtr folderIcon)
    {
        ImGui.PushStyleColor(ImGuiCol.Header, EditorSystem.assetSelectedColor);

        // The tile is the icon plus one font-height of label space. The label is centred
        // horizontally and placed at the bottom. For example, with size 80 and text width 40, the
        // x offset is 20.
        Vector2 textSize = ImGui.CalcTextSize(name);
        Vector2 assetSize = size;
        Vector2 assetSizeWithText = new Vector2(assetSize.x, assetSize.y + ImGui.GetFontSize());
        Vector2 textOffset = new Vector2((assetSizeWithText.x - textSize.x) * .5f, assetSizeWithText.y - textSize.y);

        var spaceBetweenItems = ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x;
        var availableSpace = ImGui.GetWindowPos().x + ImGui.GetWindowContentRegionMax().x;

        Vector4 hoverColor = ImGui.GetStyleColorVec4(ImGuiCol.PopupBg);
        hoverColor = new Vector4(hoverColor.x * 1.1f, hoverColor.y * 1.1f, hoverColor.z * 1.1f, hoverColor.w);

        bool hovered = false;

        Vector2 totalSize = size + m_folderTextOffset;

        ImGui.ImageEmpty(folderIcon, size, m_folderEndUV, m_folderStartUV, color, Vector4.zero, false);
        ImGui.ItemPreview(name, ref hovered, true, ImGuiSelectableFlags.None, assetSizeWithText, textOffset);

        // Row wrapping: if the item's right edge plus spacing plus the next tile's width still
        // fits inside the content region, the next item stays on this line. For example, 400 + 8 +
        // 80 = 488 < 500 keeps it on the row; otherwise the next tile starts a new row.
        if (ImGui.GetItemRectMax().x + spaceBetweenItems + totalSize.x < availableSpace)
            ImGui.SameLine();

        ImGui.PopStyleColor(1);
    }

    private bool DrawAsset(ModAsset asset)
    {
        // Only the selected asset can show the rename field, and only while rename mode is active.
        var isRenaming = m_isRenamingSelectedAsset && m_selectionManager.GetSelectedAsset() == asset;
        asset.DrawInteractablePreview(Vector2.one * m_assetSizes[m_selectedAssetSizeIndex], false, isRenaming, m_keyboardFocusThisFrame);

        if (isRenaming && m_keyboardFocusThisFrame)
        {
            m_keyboardFocusThisFrame = false;
        }

        bool dropTarget = false;
        // dropTarget is true only for prefab assets, while a prefab is being edited and the scene
        // view or hierarchy is currently a drag target. It changes how the drag preview is drawn.
        if (asset.ReflectionType == ModReflectionType.PUMMELPREFAB)
        {
            var sceneViewDropTarget = EditorSystem.Instance.SceneViewWidget.IsDragTarget;
            var hierarchyDropTarget = EditorSystem.Instance.HierarchyWidget.IsDragTarget;
            var isEditingPrefab = EditorSystem.Instance.IsEditingPrefab;
            
            if (isEditingPrefab)
            {
                dropTarget = sceneViewDropTarget || hierarchyDropTarget;    
            }
        }
        
        
        // Applies to the preview item just drawn. The payload carries the asset's guid under the
        // shared "ASSETS" ID.
        if (ImGui.BeginDragDropSource(ImGuiDragDropFlags.SourceAllowNullID))
        {
            ImGui.SetDragDropPayload(m_dragDropID, asset.guid);
            asset.DrawPreview(new Vector2(32, 32), dropTarget);
            ImGui.Dummy(new Vector2(32, 32));
            ImGui.EndDragDropSource();
        }
        
        // Selection and opening are limited to subclasses of ModAssetExternal. A right-click also
        // sets m_openContextPopup so Draw keeps the selection and opens the menu.
        if (asset.GetType().IsSubclassOf(typeof(ModAssetExternal)))
        {
            var extAsset = (ModAssetExternal) asset;
            if (ImGui.IsItemHovered())
            {
                if (ImGui.IsMouseClicked(ImGuiMouseButton.Left) || ImGui.IsMouseClicked(ImGuiMouseButton.Right))
                {
                    if (ImGui.IsMouseClicked(ImGuiMouseButton.Right))
                        m_openContextPopup = true;

                    m_selectionManager.SelectAsset(extAsset);
                }

                if (ImGui.IsMouseDoubleClicked(ImGuiMouseButton.Left))
                    extAsset.Open();
            }
        }
        return (true);
    }

    private void OnBeforeLoadNewMod(PummelMod pm)
    {
        // A fresh empty custom tree replaces the previous mod's one and becomes the selection, so
        // the file pane does not show the previous mod's folder objects.
        m_rootCustomFolder = new VisualScripting.FilterFolder("Custom");
        m_rootCustomFolder.FindIconAndColor();
        SelectFolder(m_rootCustomFolder);
    }

    private void OnAddAsset(ModAsset asset)
    {
        // Icons and colours are recomputed after each placement, since a new asset can change a
        // folder's first object.
        m_rootCustomFolder.PlaceNode(asset);
        m_rootCustomFolder.FindIconAndColor();
    }

    private void OnRemoveAsset(ModAsset asset)
    {
        m_rootCustomFolder.RemoveNode(asset);
    }

    /// <summary>
    /// Every selection also queues a scroll request, so the tree scrolls to the folder wherever the
    /// selection came from.
    /// </summary>
    private void SelectFolder(VisualScripting.FilterFolder folder)
    {
        m_curSelectedFolder = folder;
        SetScrollToFolder(folder);
    }

    private void SetScrollToFolder(VisualScripting.FilterFolder folder)
    {
        m_selectedFolderToScrollToThisFrame = folder;
    }
    
    private void ScrollToFolderIfSelectedThisFrame(VisualScripting.FilterFolder folder)
    {
        if (folder == m_selectedFolderToScrollToThisFrame)
        {
            var isNotVisible = !ImGui.IsItemVisible(); 
            if (isNotVisible)
            {
                // If the current scroll offset is past the cursor, the folder lies above the view
                // and lands near the top (0.1). Otherwise it lands near the bottom (0.9). The
                // request is cleared either way.
                ImGui.SetScrollHereY(ImGui.GetScrollY() > ImGui.GetCursorPos().y ? 0.1f : 0.9f);
            }
            m_selectedFolderToScrollToThisFrame = null;
        }
    }
}
