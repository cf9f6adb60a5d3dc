/*
 * Draws an inspector window that, each frame, picks one of three modes from the selection manager:
 * a selected asset, the current mod's settings, or one or more selected GameObjects. For an asset,
 * the window splits into a properties pane and a square preview pane, with a draggable bar between
 * them whose height is kept in a field from frame to frame. For GameObjects, the active state,
 * name and layer are edited across the whole selection, while component headers and inspectors are
 * drawn only when exactly one object is selected. Layer changes on objects with children, and
 * component additions, go through popups whose callbacks (SetLayerRecursively, OnAddComponents)
 * act on the selection in a later frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class InspectorWidget : EditorWidget
{
    /// <summary>
    /// Layer indices passed to the layer combo as its ignore list; indices 0, 10, 11 and 22 are the
    /// ones not in it.
    /// </summary>
    static readonly int[] IgnoreLayers = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 23, 24, 25, 26, 27, 28, 29, 30, 31 };

    /// <summary>
    /// Remembered when the layer popup is raised and read by SetLayerRecursively once the user
    /// answers, which happens in a later frame than the combo change.
    /// </summary>
    GameObject layerTarget;
    private int tempLayer;

    /// <summary>
    /// The height that the inspector uses to display properties above the preview windows
    /// </summary>
    private float m_heightOfInspectorContentAboveSplitter = 0;

    private readonly Dictionary<int, ModGizmo> m_gizmos = new Dictionary<int, ModGizmo>();

    private EditorSelectionManager m_selectionManager;

    public InspectorWidget()
    {
        WidgetName = "\uF002  Inspector";
        // The selection manager is fetched once at construction, so EditorSystem.Instance must
        // already exist when this widget is created.
        m_selectionManager = EditorSystem.Instance.GetSelectionManager();
    }

    public override void Draw()
    {
        // EndWindow is still called when BeginWindow fails, keeping the begin/end calls paired as
        // ImGui requires.
        if (!BeginWindow())
        {
            EndWindow();
            return;
        }
        ModEditorGui.StartLabelAlign(this);

        // Captured before any child region opens, so the splitter default and clamp below use the
        // full window height.
        float windowHeight = ImGui.GetWindowSize().y;

        //Draw a normal editor inspector in the top window
        ModAssetExternal selectedAsset = m_selectionManager.GetSelectedAsset();
        if (selectedAsset != null)
        {
            // On the first frame the stored height is 0, which ImGui treats as filling the
            // remaining height; the 75% default is assigned just after this child ends.
            ImGui.BeginChild("InspectorPropertiesArea", new Vector2(0, m_heightOfInspectorContentAboveSplitter), true);

            float contentWidth = ImGui.GetWindowContentRegionWidth();
            // Each button gets half the width minus half the item spacing, so both buttons plus
            // the gap fit exactly; e.g. width 400 and spacing 8 give 196 each.
            float buttonWidth = contentWidth / 2 - (ImGui.GetStyleVec2(ImGuiStyleVar.ItemSpacing).x / 2);

            if (ImGui.Button("Open File", new Vector2(buttonWidth, 0)))
            {
                EditorSystem.OpenFile(selectedAsset.filePath);
            }
            ImGui.SameLine();
            if (ImGui.Button("Open in Explorer", new Vector2(buttonWidth, 0)))
            {
                EditorSystem.OpenFileInExplorer(selectedAsset.filePath);
            }

            selectedAsset.DrawInspector();

            ImGui.Separator();

            // Revert and Apply are dimmed and made non-interactive when the asset has no unsaved
            // changes; the two pushes must be popped under the same condition below, or ImGui's
            // style and item-flag stacks go unbalanced.
            bool disabled = !m_selectionManager.IsSelectedAssetDirty();
            if (disabled)
            {
                float alpha = ImGui.GetStyleFloat(ImGuiStyleVar.Alpha);
                ImGui.PushStyleVar(ImGuiStyleVar.Alpha, alpha * 0.25f);
                ImGui.PushItemFlag(ImGuiItemFlags.Disabled, true);
            }
            if (ImGui.Button("Revert", new Vector2(contentWidth / 2, 0)))
            {
                m_selectionManager.RevertSelectedAsset();
            }
            ImGui.SameLine();
            if (ImGui.Button("Apply", new Vector2(contentWidth / 2, 0)))
            {
                EditorSystem.Instance.ReimportSelectedAsset();
            }
            if (disabled)
            {
                ImGui.PopStyleVar(1);
                ImGui.PopItemFlag();
            }
            ImGui.EndChild();

            //Set the default splitter height to 75% if we don't have a height yet
            if (m_heightOfInspectorContentAboveSplitter == 0)
            {
                // For example, a window height of 800 gives a default top pane of 600.
                m_heightOfInspectorContentAboveSplitter = windowHeight * 0.75f;
            }

            ImGui.Separator();
            ImGui.Button("HorizontalSplitter", new Vector2(contentWidth, 8));
            if (ImGui.IsItemActive())
            {
                // While the bar is held, the top pane height follows the mouse's y relative to the
                // window top, minus a fixed 42-pixel offset.
                float offset = 42;
                m_heightOfInspectorContentAboveSplitter = ImGui.GetMousePos().y - ImGui.GetWindowPos().y - offset;
            }

            //Clamp splitter to bottom of window
            float inspectorPreviewSplitMinHeight = 120f;
            // Only an upper bound is applied: at least 120 pixels stay for the preview, so an
            // 800-high window allows at most 680.
            if (m_heightOfInspectorContentAboveSplitter > windowHeight - inspectorPreviewSplitMinHeight)
            {
                m_heightOfInspectorContentAboveSplitter = windowHeight - inspectorPreviewSplitMinHeight;
            }

            ImGui.Separator();

            ImGui.BeginChild("PreviewArea", new Vector2(0, 0), true);
            Vector2 previewAreaSize = ImGui.GetWindowSize();
            //how large we want the preview to expand to
            Vector2 clampedSquareSize = Vector2.one * Mathf.Min(previewAreaSize.x, previewAreaSize.y);
            // The longer axis is padded by half the difference so the square preview is centred;
            // e.g. 400×300 gives a 300 square, padX 50, and padY clamped from -50 to 0.
            float padX = Mathf.Clamp((previewAreaSize.x - previewAreaSize.y) / 2, 0, previewAreaSize.x);
            float padY = Mathf.Clamp((previewAreaSize.y - previewAreaSize.x) / 2, 0, previewAreaSize.y);
            ImGui.ImGuiSetCursorPos(new Vector2(padX, padY));
            if (ModReflectionTypes.GetReflectionType(selectedAsset.GetBaseType()) == ModReflectionType.TEXTURE2D)
            {
                Texture2D preview = (Texture2D)selectedAsset.unityObjectAddressable;
                IntPtr nativeSrv = selectedAsset.atlasPtr;
                // The shader resource view is created only once and stored on the asset; later
                // frames reuse the stored pointer.
                if(selectedAsset.atlasPtr == IntPtr.Zero)
                {
                    selectedAsset.atlasPtr = ImGui.GetTextureShaderResourceView(preview.GetNativeTexturePtr(), true);
                }

                float atlasSquareRatio = preview.texelSize.x > preview.texelSize.y ? preview.texelSize.y / preview.texelSize.x : preview.texelSize.x / preview.texelSize.y;
                selectedAsset.DrawPreview(clampedSquareSize, false);
            }
            else
            {
                selectedAsset.DrawPreview(clampedSquareSize, false);
            }

            ImGui.EndChild();
        }
        else if(m_selectionManager.IsModSettingsSelected())
        {
            // CurrentMod may be null, in which case the null-conditional yields null and nothing
            // is drawn.
            ModSettings settings = EditorSystem.Instance.CurrentMod?.GetModSettings();
            if (settings == null)
            {
            }
            else
            {
                settings.DrawInspectorUI();
            }
        }
        else if (m_selectionManager.GetSelectedObjectCount() >= 1) //Draw a GameObject inspector in the bottom window
        {
            //Prefab instances still allow some components such as modprefabinstance and blockinstance etc.
            bool isPrefabInstance = m_selectionManager.GetFirstSelected().GetComponent<ModPrefabInstance>() != null;

            // The first selected object supplies the values shown; edits below are written to
            // every selected object.
            var curTransform = m_selectionManager.GetFirstSelected().transform;

            bool curActiveState = curTransform.gameObject.activeSelf;
            ImGui.Checkbox("##hidden", ref curActiveState);
            // The comparison is against the first object's state, so a toggle sets all selected
            // objects to the new value, including any that differed.
            if (curActiveState != curTransform.gameObject.activeSelf)
            {
                foreach(GameObject curObj in m_selectionManager.SelectedObjects)
                {
                    curObj.SetActive(curActiveState);
                }
            }
            ImGui.SameLine();
            // A width of -1 stretches the name field to the right edge; the matching PopItemWidth
            // comes after the layer combo, so the combo shares this width.
            ImGui.PushItemWidth(-1);
            string curName = curTransform.gameObject.name;
            const ImGuiInputTextFlags inputFlags = ImGuiInputTextFlags.AutoSelectAll;
            if (ImGui.InputTextField("##objname", ref curName, "", inputFlags))
            {
                foreach(GameObject curObj in m_selectionManager.SelectedObjects)
                {
                    curObj.name = curName;
                }
            }

            int oldLayer = curTransform.gameObject.layer;
            int newLayer = ModEditorGui.InputCombo("Layer", GameManager.LayerNames, curTransform.gameObject.layer, false, IgnoreLayers);
            if (oldLayer != newLayer)
            {
                // The popup appears only when the first selected object has children; otherwise
                // the new layer is written straight to each selected object, leaving children
                // untouched.
                if (oldLayer != newLayer && curTransform.childCount > 0)
                {
                    layerTarget = curTransform.gameObject;
                    tempLayer = newLayer;
                    string popupText = "Do you want to set layer to '" + GameManager.LayerNames[tempLayer] + "' for all child objects as well?          ";
                    // The button order fixes the result indices SetLayerRecursively receives: 0
                    // for changing children, 1 for this object only, 2 for Cancel.
                    EditorPopupManager.AddPopup(new YesNoPopup("Change Layer", popupText, SetLayerRecursively, new[] { "Yes, change children", "No, this object only", "Cancel" }));
                }
                else
                {
                    foreach(GameObject curObj in m_selectionManager.SelectedObjects)
                    {
                        curObj.layer = newLayer;
                    }
                }
            }

            ImGui.PopItemWidth();

            //Only draw components if we're not doing multiple selection, its cheaper and just cleaner
            if(m_selectionManager.GetSelectedObjectCount() == 1)
            {
                //Put text smaller so it doesnt stretch off the screen
                ImGui.SetWindowFontScale(0.9f);
                DrawComponents(m_selectionManager.GetFirstSelected(), isPrefabInstance);
                ImGui.SetWindowFontScale(1.0f);
            }

            //Don't draw components/etc with flags set that we should ignore
            if (!isPrefabInstance)
            {
                ImGui.Separator();
                if (ImGui.Button("Add Component", new Vector2(-1, 32)))
                {
                    // The popup receives the current selection and reports the chosen type back
                    // through OnAddComponents.
                    EditorPopupManager.AddPopup(new AddComponentPopup(OnAddComponents, m_selectionManager.SelectedObjects));
                }
            }
        }

        EndWindow();
    }

    /// <summary>
    /// Called by the layer popup with the index of the pressed button: 0 applies tempLayer to each
    /// selected object and its children, 1 to the objects alone, and any other value (Cancel)
    /// changes nothing. It returns early if no popup ever set layerTarget.
    /// </summary>
    public void SetLayerRecursively(int result)
    {
        if (layerTarget == null)
            return;

        foreach(GameObject curObj in m_selectionManager.SelectedObjects)
        {
            switch (result)
            {
                case 0:
                    curObj.SetLayer(tempLayer, true);
                    break;
                case 1:
                    curObj.SetLayer(tempLayer, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Callback for the add-component popup: on cancel or with no type nothing happens; otherwise
    /// the type's systemType is added to each selected object. Unity's overloaded null check is
    /// true for destroyed objects, so those are skipped.
    /// </summary>
    private void OnAddComponents(bool cancelled, ModReflectedType type)
    {
        if (cancelled || type == null)
            return;

        foreach(GameObject curObj in m_selectionManager.SelectedObjects)
        {
            if (curObj != null)
            {
                ModEditorComponentAdderRemover.AddComponentToGameObject(curObj, type.systemType);
            }
        }
    }

    /// <summary>
    /// Draws one collapsible header per ModBehaviour on the object, in GetComponents order, with
    /// either a custom inspector or generic property drawers under it. For prefab instances only
    /// ModPrefabInstance and ModTransform are shown. A removal requested through a header's close
    /// button is carried out at the end of that component's pass, after its body is drawn.
    /// </summary>
    private void DrawComponents(GameObject obj, bool isPrefabInstance)
    {
        Component[] curBehaviours = obj.GetComponents(typeof(ModBehaviour));
        for (int i = 0; i < curBehaviours.Length; i++)
        {
            Component curBehaviour = curBehaviours[i];
            ModReflectedType reflectedType = ModReflectionSystem.GetType(curBehaviour.GetType());
            //Prefab instances only show these two components
            if (isPrefabInstance && reflectedType.systemType != typeof(ModPrefabInstance) && reflectedType.systemType != typeof(ModTransform))
            {
                continue;
            }

            if (curBehaviours.Length == 0) continue;

            // Scoping widget IDs by index keeps identical labels in different components from
            // colliding; popped at the end of the loop body.
            ImGui.PushID(i);
            bool componentShouldBeKept = true;

            //Light up header
            Vector4 curHeaderColor = ImGui.GetStyleColorVec4(ImGuiCol.FrameBg);
            // The header colour is the frame background scaled by 1.25 on every channel, alpha
            // included; e.g. 0.2 becomes 0.25.
            curHeaderColor *= 1.25f;
            ImGui.PushStyleColor(ImGuiCol.Header, curHeaderColor);
            ImGui.PushStyleVar(ImGuiStyleVar.FrameBorderSize, 0f);

            bool headerOpened = false;
            string iconPath = reflectedType.IconWithColorToDefaultAndName();
            // Text after "##" is hidden by ImGui but still part of the ID, so the instance ID
            // keeps headers distinct when two components share a display name.
            string headerName = iconPath + "##" + curBehaviour.GetInstanceID();
            const ImGuiTreeNodeFlags headerFlags = ImGuiTreeNodeFlags.AllowItemOverlap | ImGuiTreeNodeFlags.DefaultOpen | ImGuiTreeNodeFlags.SpanAvailWidth;
            Vector2 cursorPosBeforeHeader = ImGui.GetCursorPos();

            if (reflectedType.addable)
            {
                // Only addable types get an enable checkbox; the component is cast to
                // MonoBehaviour and its enabled value is written back every frame.
                bool isEnabled = ((MonoBehaviour)curBehaviour).enabled;
                ImGui.Checkbox("##Checkbox" + headerName, ref isEnabled);
                ((MonoBehaviour)curBehaviour).enabled = isEnabled;

                ImGui.SameLine();
                // Pressing the header's close button sets componentShouldBeKept to false, which
                // triggers the removal at the end of this pass.
                headerOpened = ImGui.CloseableCollapsingHeader(headerName, ref componentShouldBeKept, headerFlags);
            }
            else
            {
                headerOpened = ImGui.CollapsingHeader(headerName, headerFlags);
            }

            // The drag source attaches to the header just drawn, and its payload is the
            // component's index in this frame's array.
            if (ImGui.BeginDragDropSource())
            {
                ImGui.SetDragDropPayload(EditorSystem.ComponentDragDropID, i);
                ImGui.Text(iconPath);
                ImGui.EndDragDropSource();
            }

            //Context Menu (Right Click)
            if (ImGui.IsItemClicked(ImGuiMouseButton.Right))
            {
                EditorPopupManager.AddPopup(new ComponentContextMenu("ComponentContextMenu", curBehaviour));
            }

            // These pops match the colour and border pushes made before the header, so the header
            // and its drag preview both use the lighter colour and no border.
            ImGui.PopStyleVar(1);
            ImGui.PopStyleColor();

            // The wiki button is drawn at the cursor position recorded before the header,
            // overlapping it, which the AllowItemOverlap flag permits.
            ModEditorGui.DrawWikiURLButton(reflectedType.systemType, cursorPosBeforeHeader, "##WikiButton" + headerName, 48f);

            if (headerOpened)
            {
                ImGui.Indent(8f);
                if (reflectedType.hasInspector)
                {
                    // A fresh inspector instance is created every frame; SetTarget and
                    // m_curComponent must be set before OnInspector reads them.
                    ModInspector curInspector = (ModInspector)Activator.CreateInstance(reflectedType.inspectorType);
                    reflectedType.SetTarget(curBehaviour);
                    ModEditorGui.m_curComponent = curBehaviour;
                    curInspector.OnInspector(reflectedType);
                }
                else
                {
                    // Without a custom inspector, each reflected property is drawn with the
                    // generic value drawer.
                    for (int j = 0; j < reflectedType.properties.Length; j++)
                    {
                        ModEditorGui.DrawValue(curBehaviour, (ReflectedValue)reflectedType.properties[j]);
                    }
                }

                if(EditorSystem.Instance.ShowGizmoIcons)
                {
                    //Draw editor gizmo
                    ModBehaviour modBehaviour = curBehaviour as ModBehaviour;
                    if (modBehaviour != null)
                    {
                        ModGizmo gizmo = modBehaviour.GetCurGizmo();
                        if (gizmo != null)
                        {
                            // The gizmo is drawn only when its behaviour still exists and is
                            // active and enabled.
                            if (gizmo.Behaviour != null && gizmo.Behaviour.isActiveAndEnabled)
                            {
                                gizmo.OnDrawGizmo();
                            }
                        }
                    }
                }

                ImGui.Unindent(8f);
                // Adds 6 pixels of vertical space after an open component body, before the next
                // header.
                ImGui.Dummy(new Vector2(0f, 6));
            }

            if (!componentShouldBeKept && curBehaviour != null && reflectedType.addable)
                ModEditorComponentAdderRemover.RemoveComponentFromGameObject(curBehaviour);
            ImGui.PopID();
        }
    }
}
