/*
 * Draws an ImGui tree of the editor's scene hierarchy, or of the prefab being edited, and turns
 * clicks, key presses and drag-and-drop on its rows into selection changes, renames, reparenting,
 * reordering and asset drops. Update runs first each frame: it samples keyboard and mouse state
 * into fields that Draw reads, and it starts or ends renaming. Draw walks the transforms
 * recursively through DrawTransform. A cache of TransformDetails, keyed by Transform, keeps each
 * row's icon, colour, label, open state and an integer drag-and-drop ID. Selection, component
 * add/remove and undo events from other systems feed into this widget through handlers registered
 * in the constructor.
 */
using ImGuiNET;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Text;

public class HierarchyWidget : EditorWidget
{
    /// <summary>
    /// ID shared by OpenPopup and BeginPopup for the right-click menu, so both calls must use this
    /// exact string.
    /// </summary>
    static readonly string m_popupName = "GameObjectAddPopup";

    /// <summary>
    /// Held-key state, sampled once per frame in Update and read later in Draw to choose between
    /// range, toggle and single selection.
    /// </summary>
    bool m_LeftControlDown;
    bool m_LeftShiftDown;

    /// <summary>
    /// Set only on the frame a button goes down. The Released fields below are set only on the
    /// frame it comes up.
    /// </summary>
    bool m_leftMouseDown;
    bool m_rightMouseDown;

    bool m_leftMouseReleased;
    bool m_rightMouseReleased;


    /// <summary>
    /// Created lazily by GetOrCreateTransformDetails; this class only adds entries. The integer IDs
    /// stored in the values are how drag payloads are mapped back to transforms.
    /// </summary>
    readonly Dictionary<Transform, TransformDetails> m_transformDetails = new Dictionary<Transform, TransformDetails>();
    public Dictionary<Transform, TransformDetails> Transforms => m_transformDetails;

    /// <summary>
    /// Next drag-and-drop ID to hand out. It starts at 0 and increases by one for each new cache
    /// entry, so every cached transform gets a distinct ID.
    /// </summary>
    private int m_curTransformID;

    /// <summary>
    /// Payload type names. The hierarchy payload carries a TransformDetails ID as an int, and the
    /// asset payload carries a GUID string.
    /// </summary>
    static readonly string dragDropID = "HIERARCHY";
    static readonly string assetDragDropID = "ASSETS";

    /// <summary>
    /// Size of the thin drop zone drawn between rows. In ImGui a width of 0 makes a Selectable span
    /// the available width, so only the 3-pixel height is fixed.
    /// </summary>
    static readonly Vector3 m_interObjectLocationSize = new Vector3(0, 3);

    /// <summary>
    /// Reset each time the tree is drawn and set when any row takes a click. Draw uses it
    /// afterwards to tell a click on empty space from a click on a row.
    /// </summary>
    bool itemClicked = false;

    /// <summary>
    /// The rename flag and the transform it applies to. RunFinishRenameChecks ends renaming if the
    /// selection moves to a different transform.
    /// </summary>
    bool m_isRenamingSelectedTransform;
    Transform m_transformBeingRenamed;

    readonly EditorSelectionManager m_selectionManager;

    /// <summary>
    /// One-shot scroll request. It is set by the selection event and cleared when that transform's
    /// row is drawn.
    /// </summary>
    Transform m_selectedTransformToScrollToThisFrame;

    /// <summary>
    /// Object created by an asset when its drag first hovers a target. It is kept across frames so
    /// it is created only once, then handed back to the asset on delivery.
    /// </summary>
    GameObject m_curDragDropGameObject;
    StringBuilder m_dragAndDropOutput = new StringBuilder(256);
    ModAsset m_lastDroppedAsset;

    Vector2 m_mousePositionInViewport = Vector2.zero;

    /// <summary>
    /// Cached display data for one transform row, recomputed only when RefreshTransformDetails or a
    /// name change asks for it.
    /// </summary>
    public class TransformDetails
    {
        public Transform m_transform;
        public int m_childCount;
        public int m_dragDropID;

        /// <summary>
        /// Holds the open state that TreeNodeEx returned on the last draw. DrawTransform uses it to
        /// reopen the node next frame, and ShiftSelect uses it to walk only expanded branches.
        /// </summary>
        public bool m_treeState;

        /// <summary>
        /// True for objects whose children the editor hides. Such rows are drawn as leaves, do not
        /// accept hierarchy drops and get a component-based icon.
        /// </summary>
        public bool m_ignoreChildTransforms;

        public string m_icon = FontAwesome5.Icons.Cube;
        public bool m_hasSpecialColor;
        public UnityEngine.Color m_specialColor;

        /// <summary>
        /// Last GameObject name used to build the labels. Setting it to null forces CacheNames to
        /// rebuild them.
        /// </summary>
        string m_lastName;
        string m_name;
        string m_instancedName;

        string m_extraDetailsText;

        /// <summary>
        /// The hide flag is computed before GetIcon because GetIcon chooses the icon according to
        /// that flag.
        /// </summary>
        public TransformDetails(Transform transform)
        {
            m_transform = transform;
            m_ignoreChildTransforms = EditorSystem.ShouldHideChildGameObjects(m_transform);
            GetIcon();
        }

        /// <summary>
        /// The order matters: the icon and extra text are updated first, then m_lastName is cleared
        /// so that CacheNames rebuilds both labels with the new icon and text even though the name
        /// itself has not changed.
        /// </summary>
        public void RefreshTransformDetails()
        {
            m_ignoreChildTransforms = EditorSystem.ShouldHideChildGameObjects(m_transform);
            GetIcon();

            m_lastName = null;
            GetExtraDetailsText();
            CacheNames();
        }

        /// <summary>
        /// Joins the non-empty texts of all ModBehaviour components, each with a leading space,
        /// then puts a gray colour code in front. For example, two components returning "A" and "B"
        /// give the gray code followed by " A B". No components, or only empty texts, give "".
        /// </summary>
        public string GetExtraDetailsText()
        {
            ModBehaviour[] modComponents = m_transform.GetComponents<ModBehaviour>();

            m_extraDetailsText = "";
            foreach (ModBehaviour component in modComponents)
            {
                if (!string.IsNullOrEmpty(component.GetExtraDetailsText()))
                {
                    m_extraDetailsText += " " + component.GetExtraDetailsText();
                }
            }

            if (m_extraDetailsText != "")
            {
                m_extraDetailsText = UnityEngine.Color.gray.ToImGuiStringRGBA() + m_extraDetailsText;
            }

            return m_extraDetailsText;
        }

        /// <summary>
        /// Rebuilds the labels only when the GameObject name differs from the cached one. The "##"
        /// plus instance ID suffix keeps two objects with the same name from sharing an ImGui ID,
        /// and it also attaches the extra details text that was current at rebuild time.
        /// </summary>
        public void CacheNames()
        {
            if (m_lastName == null || m_lastName != m_transform.gameObject.name)
            {
                m_name = m_icon + " " + m_transform.gameObject.name;
                m_instancedName = $"{m_name} {m_extraDetailsText}##{m_transform.gameObject.GetInstanceID()}";

                m_lastName = m_transform.gameObject.name;
            }
        }

        public string GetName()
        {
            return m_name;
        }

        public string GetInstanceName()
        {
            return m_instancedName;
        }

        /// <summary>
        /// Checks only objects whose children are hidden, testing for ModPrefabInstance, then
        /// ModItem, then ModBoardSpace; the first match sets the icon and colour. If none of them
        /// matches, the icon and colour are left as they were.
        /// </summary>
        void GetIcon()
        {
            if (m_ignoreChildTransforms)
            {
                if (m_transform.TryGetComponent(out ModPrefabInstance modPrefabInstance))
                {
                    m_hasSpecialColor = true;
                    m_icon = "\uF1B3";
                    m_specialColor = EditorSystem.prefabColor;
                }
                else if (m_transform.TryGetComponent(out ModItem itemScript))
                {
                    m_hasSpecialColor = true;
                    m_icon = "\uF787";
                    m_specialColor = EditorSystem.itemColor;
                }
                else if (m_transform.TryGetComponent(out ModBoardSpace boardSpace))
                {
                    m_hasSpecialColor = true;
                    m_icon = "\uF306";
                    m_specialColor = EditorSystem.boardSpaceColor;
                }
            }
            else
            {
                m_hasSpecialColor = false;
                m_icon = FontAwesome5.Icons.Cube;          
            }
        }
    }

    /// <summary>
    /// Subscribes to events. Component adds and undos refresh a row's cache at once, while
    /// component removals go through a coroutine that refreshes one or two frames later.
    /// </summary>
    public HierarchyWidget() : base()
    {
        WidgetName = FontAwesome5.Icons.Sitemap + "  Hierarchy";
        m_selectionManager = EditorSystem.Instance.GetSelectionManager();
        m_selectionManager.OnSelectObject += SetScrollToTransformInHierarchy;
        ModEditorComponentAdderRemover.OnAddComponent += RefreshTransformDetails;
        ModEditorComponentAdderRemover.OnRemoveComponent += DelayedRefreshTransformDetails;
        EditorUndo.OnUndo += RefreshTransformDetails;
    }

    /// <summary>
    /// Creates the cache entry if the object has not been drawn yet, so events for unseen objects
    /// still leave an up-to-date entry.
    /// </summary>
    private void RefreshTransformDetails(GameObject go)
    {
        TransformDetails details = GetOrCreateTransformDetails(go.transform);
        details.RefreshTransformDetails();
    }

    private void DelayedRefreshTransformDetails(GameObject go)
    {
        GameManager.DoCoroutine(DelayedTransformDetailsRefresh(go));
    }

    /// <summary>
    /// Waits one frame before refreshing, or two frames when the object has a ModBoardSpace
    /// component.
    /// </summary>
    IEnumerator DelayedTransformDetailsRefresh(GameObject go)
    {
        if (go.TryGetComponent(out ModBoardSpace boardSpace))
        {
            yield return null;
        }

        yield return null;
        RefreshTransformDetails(go);

        yield break;
    }

    /// <summary>
    /// Scrolls only when the widget is neither focused nor hovered. A selection made elsewhere
    /// brings the row into view, but clicking a row inside the hierarchy does not make it jump.
    /// </summary>
    void SetScrollToTransformInHierarchy(GameObject go)
    {
        if (!IsFocused && !IsHovered)
        {
            m_selectedTransformToScrollToThisFrame = go.transform;
        }
    }

    /// <summary>
    /// Must be called right after the row's TreeNodeEx, because IsItemVisible and SetScrollHereY
    /// act on the last submitted item. A ratio of 0.1 puts a row that was above the view near the
    /// top, and 0.9 puts a row below the view near the bottom.
    /// </summary>
    void ScrollToTransformIfSelectedThisFrame(Transform tr)
    {
        if (tr == m_selectedTransformToScrollToThisFrame)
        {
            if (!ImGui.IsItemVisible())
            {
                ImGui.SetScrollHereY(ImGui.GetScrollY() > ImGui.GetCursorPos().y ? 0.1f : 0.9f);
            }

            m_selectedTransformToScrollToThisFrame = null;
        }
    }

    /// <summary>
    /// Samples input first, then runs the end-of-rename checks before F2 handling. This order means
    /// that pressing F2 during a rename ends it and returns instead of starting a new one.
    /// </summary>
    public override void Update()
    {
        m_LeftControlDown = Input.GetKey(KeyCode.LeftControl);
        m_LeftShiftDown = Input.GetKey(KeyCode.LeftShift);

        m_leftMouseDown = Input.GetMouseButtonDown(0);
        m_rightMouseDown = Input.GetMouseButtonDown(1);

        m_leftMouseReleased = Input.GetMouseButtonUp(0);
        m_rightMouseReleased = Input.GetMouseButtonUp(1);

        RunFinishRenameChecks();

        if (Input.GetKeyDown(KeyCode.F2))
        {
            if (IsRenaming())
            {
                EndRenaming();
                return;
            }

            Transform selectedTransform = GetSelectedHierarchyTransform();
            if (CanRenameTransform(selectedTransform))
            {
                StartRename(selectedTransform);
            }
        }
    }

    bool CanRenameTransform(Transform transform)
    {
        return transform != null;
    }

    /// <summary>
    /// Renames the current first selection, which is the same transform that the callers pass in.
    /// </summary>
    void StartRename(Transform transform)
    {
        m_isRenamingSelectedTransform = true;
        m_transformBeingRenamed = GetSelectedHierarchyTransform();
    }

    public bool IsRenaming()
    {
        return m_isRenamingSelectedTransform;
    }

    /// <summary>
    /// Ends renaming on Enter, on a change of selected transform, or when the window loses focus.
    /// The name itself is written on every frame while renaming, so nothing needs to be committed
    /// here.
    /// </summary>
    void RunFinishRenameChecks()
    {
        if (m_isRenamingSelectedTransform)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || 
               GetSelectedHierarchyTransform() != m_transformBeingRenamed || !IsFocused)
            {
                EndRenaming();
            }
        }
    }

    public void EndRenaming()
    {
        m_isRenamingSelectedTransform = false;
    }

    public GameObject GetSelectedHierarchyGameObject()
    {
        return m_selectionManager.GetFirstSelected();
    }

    public Transform GetSelectedHierarchyTransform()
    {
        GameObject go = GetSelectedHierarchyGameObject();
        return go == null ? null : go.transform;
    }

    /// <summary>
    /// Draw order: a whole-window asset drop target, the optional prefab menu bar, the mod settings
    /// row, the tree, the context menu, and finally deselection on clicks in empty space.
    /// </summary>
    public override void Draw()
    {
        IsDragTarget = false;

        bool prefabBeingEdited = EditorSystem.Instance.CurrentPrefab != null;

        ImGuiWindowFlags windowFlags = ImGuiWindowFlags.None;

        windowFlags |= prefabBeingEdited ? ImGuiWindowFlags.MenuBar : 0;

        // EndWindow runs even when BeginWindow returns false, so the window's begin and end calls
        // stay paired.
        if (!BeginWindow(windowFlags))
        {
            EndWindow();
            return;
        }

        Vector2 startingCursorPosition = ImGui.GetCursorScreenPos();
        // An invisible dummy the size of the content region serves as a window-wide asset drop
        // target with a null parent. The cursor is then moved back so the tree draws over it.
        ImGui.Dummy(ImGui.GetWindowContentRegionMax() - ImGui.GetWindowContentRegionMin());
        if (ImGui.BeginDragDropTarget())
        {
            IsDragTarget = true;
            DoAssetDragDropTarget(null);           
            ImGui.EndDragDropTarget();
        }
        ImGui.SetCursorScreenPos(startingCursorPosition);

        if (prefabBeingEdited)
        {
            if (ImGui.BeginMenuBar())
            {
                // Leaving prefab edit mode does the following: it stores the prefab root's active
                // state as isEnabled, pushes the edited prefab into every ModPrefabInstance in the
                // scene that references it, clears CurrentPrefab, and reimports the prefab.
                // Setting prefabBeingEdited to false makes the rest of this frame draw the scene
                // hierarchy.
                if (ImGui.MenuItem("\uF30A  Return to Hierarchy"))
                {
                    m_selectionManager.DeselectAllObjectsAndGizmos();

                    ModAssetExternal oldPrefab = EditorSystem.Instance.CurrentPrefab;
                    EditorSystem.Instance.CurrentPrefab.isEnabled = EditorSystem.Instance.CurrentPrefab.PrefabObject.activeSelf;
                    ModPrefabInstance[] allInstances = EditorSystem.Instance.m_hierarchyRoot.GetComponentsInChildren<ModPrefabInstance>(true);
                    for (int i = 0; i < allInstances.Length; i++)
                    {
                        if (EditorSystem.Instance.CurrentPrefab == allInstances[i].PrefabReference)
                        {
                            allInstances[i].ForceUpdate(EditorSystem.Instance.CurrentPrefab);
                        }
                    }

                    m_selectionManager.DeselectAllObjectsAndGizmos();

                    EditorSystem.Instance.CurrentPrefab = null;
                    prefabBeingEdited = false;

                    EditorSystem.Instance.ReimportAsset(oldPrefab);
                }

                ImGui.EndMenuBar();
            }
        }

        if (EditorSystem.Instance.CurrentMod != null && !prefabBeingEdited)
        {
            DrawModSettingsObject();
        }

        if (EditorSystem.Instance.CurrentMod != null)
        {
            // Mods that do not use the hierarchy show only the settings row, unless a prefab is
            // open.
            if (!prefabBeingEdited && EditorSystem.Instance.CurrentMod.UsesHierarchy == false)
            {
                EndWindow();
                return;
            }

            itemClicked = false;

            IsFocused = ImGui.IsWindowFocused(ImGuiFocusedFlags.RootWindow);
            IsHovered = ImGui.IsWindowHovered(ImGuiHoveredFlags.RootWindow | ImGuiHoveredFlags.AllowWhenBlockedByPopup);

            // Reduces vertical item spacing to 1 so that rows and the 3-pixel drop zones between
            // them sit close together.
            ImGui.PushStyleVarVec2(ImGuiStyleVar.ItemSpacing, new Vector2(8f, 1f));

            // The prefab root is drawn as a row of its own. The scene root is not drawn itself;
            // only its children are shown.
            if (prefabBeingEdited)
            {
                DrawTransform(EditorSystem.Instance.CurrentPrefab.PrefabObject.transform, true);
            }
            else
            {
                DrawTransform(EditorSystem.Instance.m_hierarchyRoot, false);
            }

            ImGui.PopStyleVar();

            // The context menu opens when the right button is released over the window, unless the
            // selected object is a board space. Any open popup is closed first, so the menu
            // reopens at the new position.
            if (IsHovered && m_rightMouseReleased)
            {
                SetWindowFocus();

                if (GetSelectedHierarchyGameObject() == null 
                    || !EditorSystem.IsGameObjectABoardSpace(GetSelectedHierarchyGameObject().transform))
                {
                    if (ImGui.IsPopupOpen(m_popupName))
                    {
                        ImGui.CloseCurrentPopup();
                    }

                    ImGui.OpenPopup(m_popupName);
                }
            }

            if (ImGui.BeginPopup(m_popupName, ImGuiWindowFlags.NoSavedSettings))
            {
                // Prefab actions appear only when exactly one object is selected and that object
                // has a ModPrefabInstance.
                if (GetSelectedHierarchyTransform() != null && GetSelectedHierarchyTransform().GetComponent<ModPrefabInstance>() != null
                    && m_selectionManager.GetSelectedObjectCount() == 1)
                {
                    ModAssetExternal prefab = GetSelectedHierarchyTransform().GetComponent<ModPrefabInstance>().PrefabReference;

                    if (prefab != null)
                    {
                        if (ImGui.MenuItem("\uF1C9  Open", null, false, true))
                        {
                            prefab.Open();
                        }

                        if (ImGui.MenuItem("\uF56F  Reimport", null, false, true))
                        {
                            m_selectionManager.SelectAsset(prefab);
                            EditorSystem.Instance.ReimportSelectedAsset();
                        }

                        ImGui.Separator();
                    }
                }

                if (ImGui.MenuItem($"{FontAwesome5.Icons.Copy}  Copy", "CTRL+C", false, EditorSystem.Instance.CanCopy))
                {
                    EditorSystem.Instance.Copy();
                }

                if (ImGui.MenuItem($"{FontAwesome5.Icons.Paste}  Paste", "CTRL+V", false, EditorSystem.Instance.CanPaste))
                {
                    EditorSystem.Instance.Paste();
                }

                ImGui.Separator();

                if (ImGui.MenuItem("\uF31C  Rename", "F2", false, EditorSystem.Instance.CanRename && CanRenameTransform(GetSelectedHierarchyTransform())))
                {
                    StartRename(GetSelectedHierarchyTransform());
                    // Marks the window focused at once. Without this, the !IsFocused check in
                    // RunFinishRenameChecks could end the rename on the next Update, before the
                    // focus has moved back from the popup.
                    IsFocused = true;
                }

                if (ImGui.MenuItem($"{FontAwesome5.Icons.Clone}  Duplicate", "Ctrl+D", false, EditorSystem.Instance.CanDuplicate))
                {
                    EditorSystem.Instance.Duplicate();
                }

                if (ImGui.MenuItem("\uF2ED  Delete", "DEL", false, EditorSystem.Instance.CanDelete))
                {
                    EditorSystem.Instance.Delete();
                }

                ImGui.Separator();
               
                EditorSystem.Instance.DoGameObjectMenu(GetSelectedHierarchyGameObject());

                ImGui.EndPopup();              
            }

            // No row took the click this frame, so a click over the window landed on empty space
            // and clears both the object and asset selection.
            if (IsHovered && !itemClicked)
            {
                if (m_leftMouseReleased || (m_isRenamingSelectedTransform 
                    && m_leftMouseDown || m_rightMouseDown))
                {
                    m_selectionManager.DeselectAllObjectsAndGizmos();
                    m_selectionManager.DeselectSelectedAsset(false);
                }
            }
        }        

        EndWindow();
    }

    /// <summary>
    /// Draws the mod settings entry as a selectable leaf above the tree; a "Map" mod type is
    /// labelled "Board". Clicking it with either button selects the mod settings, clears the object
    /// and asset selection and focuses the inspector.
    /// </summary>
    void DrawModSettingsObject()
    {      
        ImGui.PushStyleColor(ImGuiCol.Text, EditorSystem.modSettingsObjectColor);

        string headerText = EditorSystem.Instance.CurrentMod.ModType.ToString();

        if (headerText == "Map")
        {
            headerText = "Board";
        }

        string buttonText = FontAwesome5.Icons.Cog + $"  {headerText} Settings" + "##";
        ImGuiTreeNodeFlags flags = ImGuiTreeNodeFlags.Leaf | ImGuiTreeNodeFlags.SpanFullWidth;

        if (m_selectionManager.IsModSettingsSelected())
        {
            flags |= ImGuiTreeNodeFlags.Selected;
        }

        // TreeNodeEx on a leaf without NoTreePushOnOpen still pushes onto the tree stack, so the
        // matching TreePop is required.
        ImGui.TreeNodeEx(buttonText, flags);
        ImGui.TreePop();

        if (ImGui.IsItemClicked(ImGuiMouseButton.Left, ImGuiHoveredFlags.AllowWhenBlockedByPopup) || ImGui.IsItemClicked(ImGuiMouseButton.Right, ImGuiHoveredFlags.AllowWhenBlockedByPopup))
        {
            EditorSystem.Instance.GetWindow(typeof(InspectorWidget))?.SetWindowFocus();
            m_selectionManager.SelectModSettings();
            m_selectionManager.DeselectAllObjectsAndGizmos();
            m_selectionManager.DeselectSelectedAsset(false);
        }

        ImGui.PopStyleColor();
    }

    /// <summary>
    /// Draws one row and recurses into its children. With drawParent false only the children are
    /// drawn. Each row is preceded by a drop zone, and the last child of a parent also gets one
    /// below it.
    /// </summary>
    void DrawTransform(Transform tr, bool drawParent = true)
    {
        if(tr == null)
        {
            return;
        }

        TransformDetails td = GetOrCreateTransformDetails(tr);
        if (drawParent)
        {
            td.CacheNames();

            ImGuiTreeNodeFlags childFlags = ImGuiTreeNodeFlags.OpenOnArrow | ImGuiTreeNodeFlags.SpanFullWidth;

            if (tr.childCount <= 0 || td.m_ignoreChildTransforms)
            {
                childFlags |= ImGuiTreeNodeFlags.Leaf;
            }

            if (m_selectionManager.IsSelected(tr.gameObject) && !m_isRenamingSelectedTransform)
            {
                childFlags |= ImGuiTreeNodeFlags.Selected;
            }

            // change color for hidden go
            if (!tr.gameObject.activeSelf)
            {
                ImGui.PushStyleColor(ImGuiCol.Text,EditorSystem.hierarchyDisabledColor);
            }

            // Adds a drop zone above every row except the direct children of the prefabs root.
            if (tr.parent != EditorSystem.Instance.m_prefabsRoot)
            {
                DoInterObjectLocation(tr);
            }

            // Scopes the row's ImGui IDs by its drag-and-drop ID. The same ID is pushed and popped
            // in one place, so the push/pop pair always matches.
            ImGui.PushID(td.m_dragDropID);

            // A changed child count forces the node open so that newly added children are visible.
            // Otherwise a node that was open last frame is kept open.
            if (td.m_childCount != tr.childCount)
            {
                ImGui.SetNextItemOpen(true, ImGuiCond.Always);
                td.m_childCount = tr.childCount;
            }
            else if (td.m_treeState)
            {
                ImGui.SetNextItemOpen(true, ImGuiCond.Always);
            }

            if (td.m_hasSpecialColor)
            {
                ImGui.PushStyleColor(ImGuiCol.Text, td.m_specialColor);
            }

            // Saves the open state from before the draw. If TreeNodeEx changes it, the click was
            // on the arrow, and the selection code below is skipped.
            bool prevTreeState = td.m_treeState;
            bool itemOpen = false;

            // While renaming, the row is split in two: an icon-only tree node that keeps the
            // instance ID, and a text field 48 pixels to its right. The text field takes keyboard
            // focus every frame, and its text is written to the GameObject name each frame.
            if (m_isRenamingSelectedTransform && tr == m_transformBeingRenamed)
            {
                Vector2 cursorPosition = ImGui.GetCursorPos();

                ImGuiTreeNodeFlags renameFlags = ImGuiTreeNodeFlags.None;

                if (tr.childCount <= 0 || td.m_ignoreChildTransforms)
                {
                    renameFlags |= ImGuiTreeNodeFlags.Leaf;
                }

                ImGui.ImGuiSetCursorPos(new Vector2(cursorPosition.x - 1.0f, cursorPosition.y + 3f));
                string newTreeName = $"{td.m_icon} ##{tr.gameObject.GetInstanceID()}";
                itemOpen = td.m_treeState = ImGui.TreeNodeEx(newTreeName, renameFlags);


                string cachedName = tr.gameObject.name;
                ImGui.ImGuiSetCursorPos(new Vector2(cursorPosition.x + 48f, cursorPosition.y));
                ImGui.SetKeyboardFocusHere();
                ImGui.InputTextField("##renameInput", ref cachedName, "", ImGuiInputTextFlags.AutoSelectAll);
                tr.gameObject.name = cachedName;                     
            }
            else
            {
                // Rows whose components report extra text are refreshed every frame, so the label
                // always shows the current text and icon.
                if (!string.IsNullOrEmpty(td.GetExtraDetailsText()))
                {
                    td.RefreshTransformDetails();
                }

                itemOpen = td.m_treeState = ImGui.TreeNodeEx(td.GetInstanceName(), childFlags);

                ScrollToTransformIfSelectedThisFrame(tr);
            }

            // Drag sources are disabled during renaming. The payload is the row's int ID, which
            // GetPayloadTransform maps back to a transform.
            if (!m_isRenamingSelectedTransform && ImGui.BeginDragDropSource(ImGuiDragDropFlags.None))
            {
                ImGui.SetDragDropPayload(dragDropID, td.m_dragDropID);
                ImGui.Text(td.GetName());
                ImGui.EndDragDropSource();
            }

            if (td.m_hasSpecialColor)
            {
                ImGui.PopStyleColor();
            }

            bool didHierarchyPayload = false;
            // Rows whose children are hidden accept neither hierarchy drops nor asset drops.
            if (!td.m_ignoreChildTransforms)
            {
                if (ImGui.BeginDragDropTarget())
                {
                    IsDragTarget = true;
                    DoAssetDragDropTarget(tr);

                    // Dropping onto a row reparents. If the dragged object is part of the
                    // selection, every selected object moves; otherwise only the dragged one does.
                    // The undo event is built and pushed before the move, and afterwards it is
                    // recorded as the last GameObject undo event.
                    if (ImGui.AcceptDragDropPayloadInt(dragDropID, out int payload, out bool isPreview, ImGuiDragDropFlags.None))
                    {
                        didHierarchyPayload = true;
                        UnityEngine.Transform payLoadTransform = GetPayloadTransform(payload);

                        if (m_selectionManager.GetSelectedObjectCount() > 0 && m_selectionManager.IsSelected(payLoadTransform.gameObject))
                        {
                            MoveGameObject selectedMoveEvent = new MoveGameObject(m_selectionManager.SelectedObjects.ToArray());
                            EditorSystem.Instance.GetUndoManager().PushUndoEventToStack(selectedMoveEvent);

                            for (int i = 0; i < m_selectionManager.GetSelectedObjectCount(); i++)
                            {
                                ModTransform modTransform = m_selectionManager.GetSelectedObjectAtIndex(i).GetComponent<ModTransform>();

                                if (modTransform != null)
                                {
                                    modTransform.SetParent(tr, true);
                                }
                            }
                            EditorSystem.Instance.GetUndoManager().lastGameobjectUndoEvent = EditorSystem.Instance.GetUndoManager().GetCurUndoEvent();
                        }
                        else
                        {
                            ModTransform modTransform = payLoadTransform.gameObject.GetComponent<ModTransform>();

                            MoveGameObject moveGO = new MoveGameObject(new GameObject[] { payLoadTransform.gameObject });
                            EditorSystem.Instance.GetUndoManager().PushUndoEventToStack(moveGO);

                            if (modTransform != null)
                            {
                                modTransform.SetParent(tr, true);
                            }

                            EditorSystem.Instance.GetUndoManager().lastGameobjectUndoEvent = EditorSystem.Instance.GetUndoManager().GetCurUndoEvent();
                        }
                    }

                    ImGui.EndDragDropTarget();
                }
            }

            ImGui.PopID();

            // The click is ignored on the frame a drop landed on this row. The left button acts on
            // release so that starting a drag does not change the selection. The right button acts
            // on press, and while renaming a left press also counts.
            if (!didHierarchyPayload && (ImGui.IsItemClickedRelease(ImGuiMouseButton.Left, ImGuiHoveredFlags.AllowWhenBlockedByPopup)
                || ImGui.IsItemClicked(ImGuiMouseButton.Right, ImGuiHoveredFlags.AllowWhenBlockedByPopup)
                || m_isRenamingSelectedTransform && ImGui.IsItemClicked(ImGuiMouseButton.Left, ImGuiHoveredFlags.AllowWhenBlockedByPopup)))
            {
                itemClicked = true;
                m_selectionManager.DeselectModSettings();
                if (prevTreeState == td.m_treeState)
                {                 
                    // Shift-click adds the range between the last selected row and this one.
                    // Ctrl-click toggles this row. A plain click selects the row only if it is not
                    // already selected; narrowing an existing multi-selection is handled on
                    // release below.
                    if (m_LeftShiftDown && m_selectionManager.GetLastSelected() != null)
                    {
                        Transform lastSelectedTransform = m_selectionManager.GetLastSelected().transform;

                        if (lastSelectedTransform != tr)
                        {
                            bool hasFound = false;
                            List<GameObject> selected = new List<GameObject>();
                            selected.Add(m_selectionManager.GetLastSelected());
                            selected.Add(tr.gameObject);
                            // Both ends are added before the walk, because the walk stops adding
                            // as soon as it reaches whichever end comes second.
                            ShiftSelect(selected, EditorSystem.Instance.Root(), lastSelectedTransform, tr, ref hasFound);

                            for (int i = 0; i < selected.Count; i++)
                            {
                                m_selectionManager.AddSelectedObject(selected[i]);
                            }
                        }
                    }
                    else if (m_LeftControlDown)
                    {
                        if (m_selectionManager.IsSelected(tr.gameObject))
                        {
                            m_selectionManager.DeselectObject(tr.gameObject);
                        }
                        else
                        {
                            m_selectionManager.AddSelectedObject(tr.gameObject);
                        }
                    }
                    else if (!m_selectionManager.IsSelected(tr.gameObject))
                    {
                        m_selectionManager.SetSelectedObject(tr.gameObject);
                    }
                }                                       
            }

            // A double click anywhere over the window opens the prefab of the last selected
            // object, if that object is a prefab instance.
            if (ImGui.IsMouseDoubleClicked(ImGuiMouseButton.Left) && IsHovered 
                    && m_selectionManager.GetLastSelected() != null && m_selectionManager.GetLastSelected().GetComponent<ModPrefabInstance>() != null)
            {
                ModAssetExternal prefab = m_selectionManager.GetLastSelected().GetComponent<ModPrefabInstance>().PrefabReference;

                if (prefab != null)
                {
                    prefab.Open();
                }
            }

            // Releasing a plain click on a row that is already selected reduces the selection to
            // that row, while keeping a multi-selection intact when the press starts a drag.
            if (!didHierarchyPayload && m_selectionManager.IsSelected(tr.gameObject))
            {
                if (ImGui.IsItemClickedRelease(ImGuiMouseButton.Left, ImGuiHoveredFlags.AllowWhenBlockedByPopup) || ImGui.IsItemClickedRelease(ImGuiMouseButton.Right, ImGuiHoveredFlags.AllowWhenBlockedByPopup))
                {
                    if (!m_LeftControlDown && !m_LeftShiftDown)
                    {
                        m_selectionManager.SetSelectedObject(tr.gameObject);
                    }
                }
            }            

            // TreePop runs only when TreeNodeEx returned true, because only then was the node
            // pushed. Hidden children are skipped even when the node is open.
            if (itemOpen)
            {
                if (!td.m_ignoreChildTransforms)
                {
                    for (int i = 0; i < tr.childCount; i++)
                    {
                        DrawTransform(tr.GetChild(i));
                    }
                }
                ImGui.TreePop();                    
            }           

            // Pops the disabled text colour pushed above for inactive objects. activeSelf is read
            // again here, and this line expects it to give the same result as the earlier check
            // that pushed the colour.
            if (!tr.gameObject.activeSelf)
            {
                ImGui.PopStyleColor();
            }
        }
        else if (!td.m_ignoreChildTransforms)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                DrawTransform(tr.GetChild(i));
            }
        }

        // The prefab root has no trailing drop zone, so nothing can be dropped as a sibling of it.
        if (EditorSystem.Instance.CurrentPrefab != null && tr == EditorSystem.Instance.CurrentPrefab.PrefabObject.transform)
        {
            return;
        }

        // The last child gets a trailing drop zone marked lastLocation, so a drop there appends to
        // the end of its parent.
        if (tr != null && tr.parent != null && tr.GetSiblingIndex() == tr.parent.childCount - 1)
        {
            DoInterObjectLocation(tr, true);
        }     
    }

    /// <summary>
    /// While an asset drag hovers the target, the asset creates its scene object once, under root
    /// or with no parent when root is null. When the drop is delivered, the asset finishes the
    /// object and both fields are cleared for the next drag.
    /// </summary>
    void DoAssetDragDropTarget(Transform root)
    {
        if (ImGui.AcceptDragDropPayloadString(assetDragDropID, m_dragAndDropOutput, out bool isDelivery, ImGuiDragDropFlags.None))
        {
            m_lastDroppedAsset = WorkshopController.Instance.GetAssetWithGuid((SerializableGuid)m_dragAndDropOutput.ToString());

            if (m_curDragDropGameObject == null && m_lastDroppedAsset != null)
            {
                m_curDragDropGameObject = m_lastDroppedAsset.OnSceneDragDropStart(root);
            }

            if (isDelivery)
            {
                m_lastDroppedAsset.OnSceneDragDropEnd(m_curDragDropGameObject, true);
                m_curDragDropGameObject = null;
                m_lastDroppedAsset = null;             

                SetWindowFocus();
            }
        }
    }

    /// <summary>
    /// Drop zone that moves the payload (or the whole selection, if the payload is selected) under
    /// tr's parent, just before tr. For lastLocation it moves the payload to the end instead.
    /// </summary>
    void DoInterObjectLocation(Transform tr, bool lastLocation = false)
    {
        bool selectableBool = false;
        ImGui.Selectable("##InterObjectLocation", ref selectableBool, ImGuiSelectableFlags.Disabled, m_interObjectLocationSize);

        if (ImGui.BeginDragDropTarget())
        {
            IsDragTarget = true;
            

            if (ImGui.AcceptDragDropPayloadInt(dragDropID, out int payload, out bool isPreview, ImGuiDragDropFlags.None))
            {
                UnityEngine.Transform payLoadTransform = GetPayloadTransform(payload);

                if (m_selectionManager.GetSelectedObjectCount() > 0 && m_selectionManager.IsSelected(payLoadTransform.gameObject))
                {
                    MoveGameObject selectedMoveEvent = new MoveGameObject(m_selectionManager.SelectedObjects.ToArray());
                    EditorSystem.Instance.GetUndoManager().PushUndoEventToStack(selectedMoveEvent);

                    for (int i = 0; i < m_selectionManager.GetSelectedObjectCount(); i++)
                    {
                        if (m_selectionManager.GetSelectedObjectAtIndex(i).transform.parent != tr.parent)
                        {
                            ModTransform modTransform = m_selectionManager.GetSelectedObjectAtIndex(i).GetComponent<ModTransform>();

                            if (modTransform != null)
                            {
                                modTransform.SetParent(tr.parent, true);
                            }
                        }

                        // Moving to the end first removes the object's old position from the count
                        // before tr's index is read. For example, with children [A,B,C], dropping
                        // A above C: A goes last to give [B,C,A], C's index is now 1, and A is set
                        // to 1, giving [B,A,C]. For a multi-selection, each selected object is
                        // inserted just before tr in selection order.
                        m_selectionManager.GetSelectedObjectAtIndex(i).transform.SetAsLastSibling();

                        if (!lastLocation)
                        {
                            m_selectionManager.GetSelectedObjectAtIndex(i).transform.SetSiblingIndex(tr.GetSiblingIndex());
                        }
                    }

                    EditorSystem.Instance.GetUndoManager().lastGameobjectUndoEvent = EditorSystem.Instance.GetUndoManager().GetCurUndoEvent();
                }
                else
                {
                    MoveGameObject moveGO = new MoveGameObject(new GameObject[] { payLoadTransform.gameObject });
                    EditorSystem.Instance.GetUndoManager().PushUndoEventToStack(moveGO);

                    if (payLoadTransform.parent != tr.parent)
                    {
                        ModTransform modTransform = payLoadTransform.gameObject.GetComponent<ModTransform>();

                        if (modTransform != null)
                        {
                            modTransform.SetParent(tr.parent, true);
                        }
                    }

                    payLoadTransform.SetAsLastSibling();

                    if (!lastLocation)
                    {
                        payLoadTransform.SetSiblingIndex(tr.GetSiblingIndex());
                    }

                    EditorSystem.Instance.GetUndoManager().lastGameobjectUndoEvent = EditorSystem.Instance.GetUndoManager().GetCurUndoEvent();
                }
            }

            ImGui.EndDragDropTarget();
        }
    }

    /// <summary>
    /// IDs are assigned in creation order. The child count is copied at creation, so the first draw
    /// does not force a node open.
    /// </summary>
    TransformDetails GetOrCreateTransformDetails(Transform transform)
    {
        m_transformDetails.TryGetValue(transform, out TransformDetails td);

        if (td == null)
        {
            td = new TransformDetails(transform) { m_dragDropID = m_curTransformID, m_childCount = transform.childCount };
            m_transformDetails.Add(transform, td);
            m_curTransformID++;
        }

        return td;
    }

    /// <summary>
    /// Depth-first walk in display order that flips hasFound each time it reaches the start or
    /// target, collecting the nodes in between. The root is always expanded, other nodes only if
    /// their tree state is open, and hidden children are skipped. For example, with visible rows
    /// A,B,C,D and ends B and D, it adds B and C, then flips off at D.
    /// </summary>
    void ShiftSelect(List<GameObject> selected, Transform cur, Transform start, Transform tar, ref bool hasFound)
    {
        if (cur == start || cur == tar)
        {
            hasFound = !hasFound;
        }

        if (cur != EditorSystem.Instance.Root() & hasFound)
        {
            selected.Add(cur.gameObject);
        }

        var details = GetOrCreateTransformDetails(cur);

        if (!EditorSystem.ShouldHideChildGameObjects(cur))
        {
            if (cur == EditorSystem.Instance.Root() || details.m_treeState)
            {
                for (int i = 0; i < cur.childCount; i++)
                {
                    ShiftSelect(selected, cur.GetChild(i), start, tar, ref hasFound);
                }
            }
        }        
    }

    /// <summary>
    /// Linear search over the cache. It returns null when no entry has the given ID, because
    /// FirstOrDefault then yields a default pair.
    /// </summary>
    public UnityEngine.Transform GetPayloadTransform(int payload)
    {
        return m_transformDetails.FirstOrDefault(t => t.Value.m_dragDropID == payload).Key;
    }
}
