using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The editor's scene view. While editing it shows the scene view camera's render target, casts
/// the mouse ray into the scene (selection, gizmo hover, asset drops), draws the constant gizmos of
/// the scene's components and the transform gizmo of the selection. In play mode the game's cameras
/// render into a screen-sized target at the window's place (see EditorSystem.UpdateCameraRects) and
/// the window shows that part of it.
/// </summary>
public class SceneViewWidget : EditorWidget
{
    public const string WindowName = "\uF030  Scene View";
    private static readonly string AssetDragDropID = "ASSETS";

    private readonly Camera m_camera;
    private readonly List<ModGizmo> m_gizmos = new List<ModGizmo>();

    private IntPtr m_renderTargetPtr = IntPtr.Zero;
    private Vector2 m_contentSize;

    /// <summary>
    /// Whether the current render target is the scene view camera's (made while editing) or the
    /// screen-sized one of play mode.
    /// </summary>
    private bool m_targetIsSceneView;

    private readonly StringBuilder m_dragAndDropOutput = new StringBuilder(256);
    private ModAsset m_dragDropAsset;
    private GameObject m_dragDropGameObject;

    /// <summary>
    /// Lower left corner of the window's content, as a fraction of the display (the engine's
    /// viewport convention, y up).
    /// </summary>
    public Vector2 ContentRegionPos { get; private set; }

    /// <summary>
    /// Size of the window's content as a fraction of the display.
    /// </summary>
    public Vector2 ContentRegionSize { get; private set; } = Vector2.one;

    public RenderTexture CurRenderTarget { get; private set; }
    public EditorCamera CurEditorCamera { get; private set; }

    /// <summary>
    /// Set each frame while Control is held: the transform gizmo then moves in steps.
    /// </summary>
    public bool UsingSnapIncrement { get; set; }

    public Ray LastRay { get; private set; }
    public RaycastHit LastRayHit { get; private set; }
    public bool LastRayCollided { get; private set; }

    public SceneViewWidget(Camera camera)
    {
        m_camera = camera;
        CurEditorCamera = camera != null ? camera.GetComponent<EditorCamera>() : null;
        WidgetName = WindowName;
        // In play mode the window shows the game, which must not be greyed out.
        m_disableWindowOnPlayMode = false;
    }

    /// <summary>
    /// Makes the gizmo named by the behaviour's ModCustomGizmo attribute and keeps it; behaviours
    /// without that attribute have no gizmo.
    /// </summary>
    public void AddGizmo(ModBehaviour behaviour)
    {
        ModCustomGizmo gizmoAttribute = (ModCustomGizmo)Attribute.GetCustomAttribute(behaviour.GetType(), typeof(ModCustomGizmo), true);
        if (gizmoAttribute == null || gizmoAttribute.gizmoType == null)
        {
            return;
        }

        ModGizmo gizmo = (ModGizmo)Activator.CreateInstance(gizmoAttribute.gizmoType);
        gizmo.Setup(behaviour, gizmoAttribute.constant, gizmoAttribute.drawChildGizmo);
        behaviour.SetCurGizmo(gizmo);
        m_gizmos.Add(gizmo);
    }

    public void RemoveGizmo(ModGizmo gizmo)
    {
        if (gizmo == null)
        {
            return;
        }

        m_gizmos.Remove(gizmo);
        if (gizmo.Behaviour != null && gizmo.Behaviour.GetCurGizmo() == gizmo)
        {
            gizmo.Behaviour.SetCurGizmo(null);
        }
    }

    public void ClearGizmos()
    {
        m_gizmos.Clear();
    }

    /// <summary>
    /// Where a dropped asset is placed: the point the mouse ray hits on the spawn layers, or, when it
    /// hits nothing, the point 10 units along the ray.
    /// </summary>
    public Vector3 GetRaycastedSpawnPoint()
    {
        if (Physics.Raycast(LastRay, out RaycastHit hit, 1000f, EditorSystem.spawnRaycastLayers))
        {
            return hit.point;
        }
        return LastRay.origin + LastRay.direction * 10f;
    }

    /// <summary>
    /// Makes a new render target of the given size in pixels; while editing the scene view camera
    /// renders into it.
    /// </summary>
    public void OnSizeChanged(Vector2 size)
    {
        int width = Mathf.Max(1, Mathf.RoundToInt(size.x));
        int height = Mathf.Max(1, Mathf.RoundToInt(size.y));

        ReleaseRenderTarget();

        CurRenderTarget = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32) { name = "SceneViewRenderTexture" };
        CurRenderTarget.Create();
        m_targetIsSceneView = EditorSystem.Instance.State == EditorState.Editing;
        if (m_targetIsSceneView)
        {
            m_camera.targetTexture = CurRenderTarget;
        }
        m_renderTargetPtr = ImGui.GetTextureShaderResourceView(CurRenderTarget.GetNativeTexturePtr(), true);
    }

    /// <summary>
    /// Called from EditorSystem.OnDestroy, after the editor's instance is gone, so the render target
    /// is released here at once.
    /// </summary>
    public void OnDestroy()
    {
        if (CurRenderTarget != null)
        {
            if (m_camera != null)
            {
                m_camera.targetTexture = null;
            }
            ImGui.ReleaseTextureShaderResourceView(m_renderTargetPtr);
            CurRenderTarget.Release();
            UnityEngine.Object.Destroy(CurRenderTarget);
            CurRenderTarget = null;
            m_renderTargetPtr = IntPtr.Zero;
        }
        m_gizmos.Clear();
    }

    private void ReleaseRenderTarget()
    {
        if (CurRenderTarget != null)
        {
            if (m_camera != null && m_camera.targetTexture == CurRenderTarget)
            {
                m_camera.targetTexture = null;
            }
            // The old view may still be drawn this frame, so it is released after the frame.
            EditorSystem.Instance.DelayedReleaseTextureShaderResourceView(m_renderTargetPtr, CurRenderTarget);
            CurRenderTarget = null;
            m_renderTargetPtr = IntPtr.Zero;
        }
    }

    public override void Update()
    {
        if (CurEditorCamera != null)
        {
            // The camera flies with the mouse only while the mouse is over the scene view, and not
            // while a transform gizmo is dragged.
            CurEditorCamera.GetMouseInput = IsHovered && !ImGui.ImGuizmoIsUsing();
        }

        if (EditorSystem.Instance.ShowGizmoIcons && EditorSystem.Instance.State == EditorState.Editing)
        {
            for (int i = 0; i < m_gizmos.Count; i++)
            {
                ModGizmo gizmo = m_gizmos[i];
                if (!gizmo.HasConstant || gizmo.Behaviour == null || !gizmo.Behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                if (gizmo.IsAIGizmo && !EditorSystem.Instance.ShowAIGizmos)
                {
                    continue;
                }
                gizmo.OnDrawConstantGizmo();
            }
        }
    }

    public override void Draw()
    {
        ImGui.PushStyleVarVec2(ImGuiStyleVar.WindowPadding, Vector2.zero);
        bool visible = BeginWindow(ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoScrollWithMouse);
        ImGui.PopStyleVar(1);

        IsFocused = ImGui.IsWindowFocused(ImGuiFocusedFlags.RootAndChildWindows);
        IsHovered = ImGui.IsWindowHovered(ImGuiHoveredFlags.None);
        IsDragTarget = false;

        if (visible)
        {
            Vector2 contentMin = ImGui.GetWindowPos() + ImGui.GetWindowContentRegionMin();
            Vector2 contentSize = ImGui.GetWindowContentRegionMax() - ImGui.GetWindowContentRegionMin();
            Vector2 displaySize = EditorSystem.Instance.m_referenceResolution;

            ContentRegionSize = new Vector2(contentSize.x / displaySize.x, contentSize.y / displaySize.y);
            ContentRegionPos = new Vector2(contentMin.x / displaySize.x, 1f - (contentMin.y + contentSize.y) / displaySize.y);

            bool isEditing = EditorSystem.Instance.State == EditorState.Editing;
            if (isEditing && (contentSize != m_contentSize || !m_targetIsSceneView) && contentSize.x >= 1f && contentSize.y >= 1f)
            {
                // The render target matches the window's size in screen pixels.
                OnSizeChanged(Vector2.Scale(contentSize, new Vector2(Screen.width / displaySize.x, Screen.height / displaySize.y)));
            }
            m_contentSize = contentSize;

            if (m_renderTargetPtr != IntPtr.Zero)
            {
                if (isEditing)
                {
                    ImGui.NoBlendImage(m_renderTargetPtr, contentSize);
                }
                else
                {
                    // Play mode: the game's cameras render at the window's place in a screen-sized
                    // target; the window shows that part (top left to bottom right, y up).
                    Vector2 uv0 = new Vector2(ContentRegionPos.x, ContentRegionPos.y + ContentRegionSize.y);
                    Vector2 uv1 = new Vector2(ContentRegionPos.x + ContentRegionSize.x, ContentRegionPos.y);
                    ImGui.NoBlendImage(m_renderTargetPtr, contentSize, uv0, uv1);
                }
            }
            else
            {
                ImGui.Dummy(contentSize);
            }

            if (isEditing)
            {
                UpdateMouseRay(contentMin, contentSize);
                DoAssetDragDropTarget();
                DoTransformGizmo(contentMin, contentSize);
                DoClickSelection();
            }
        }

        EndWindow();
    }

    /// <summary>
    /// Casts the ray under the mouse into the scene, on the layers the scene view can pick.
    /// </summary>
    private void UpdateMouseRay(Vector2 contentMin, Vector2 contentSize)
    {
        Vector2 local = ImGui.GetMousePos() - contentMin;
        Vector3 viewportPoint = new Vector3(local.x / contentSize.x, 1f - local.y / contentSize.y, 0f);
        LastRay = m_camera.ViewportPointToRay(viewportPoint);
        LastRayCollided = Physics.Raycast(LastRay, out RaycastHit hit, 10000f, EditorSystem.Instance.sceneViewRaycastLayers);
        LastRayHit = hit;

        if (IsHovered && LastRayCollided && hit.collider.TryGetComponent(out ModGizmoVisual visual))
        {
            visual.OnHover?.Invoke();
        }
    }

    /// <summary>
    /// An asset dragged from the asset browser makes its object on the first hovered frame, follows
    /// the mouse ray while dragged and is kept when dropped; leaving the window removes it again.
    /// </summary>
    private void DoAssetDragDropTarget()
    {
        bool isDragging = false;
        if (ImGui.BeginDragDropTarget())
        {
            IsDragTarget = true;
            if (ImGui.AcceptDragDropPayloadString(AssetDragDropID, m_dragAndDropOutput, out bool isDelivery, ImGuiDragDropFlags.AcceptBeforeDelivery))
            {
                isDragging = true;
                if (m_dragDropAsset == null)
                {
                    m_dragDropAsset = WorkshopController.Instance.GetAssetWithGuid((SerializableGuid)m_dragAndDropOutput.ToString());
                    m_dragDropGameObject = m_dragDropAsset != null ? m_dragDropAsset.OnSceneDragDropStart() : null;
                }

                if (m_dragDropAsset != null)
                {
                    m_dragDropAsset.OnSceneDragAndDropUpdatePosition(m_dragDropGameObject);
                    if (isDelivery)
                    {
                        m_dragDropAsset.OnSceneDragDropEnd(m_dragDropGameObject, true);
                        if (m_dragDropGameObject != null)
                        {
                            EditorSystem.Instance.GetSelectionManager().SetSelectedObject(m_dragDropGameObject);
                        }
                        m_dragDropAsset = null;
                        m_dragDropGameObject = null;
                        SetWindowFocus();
                    }
                }
            }
            ImGui.EndDragDropTarget();
        }

        if (!isDragging && m_dragDropAsset != null)
        {
            m_dragDropAsset.OnSceneDragDropEnd(m_dragDropGameObject, false);
            m_dragDropAsset = null;
            m_dragDropGameObject = null;
        }
    }

    /// <summary>
    /// The transform gizmo sits at the selection's pivot (ToolPosition); what it is dragged by is
    /// applied to every selected object whose parent is not selected too.
    /// </summary>
    private void DoTransformGizmo(Vector2 contentMin, Vector2 contentSize)
    {
        EditorSelectionManager selection = EditorSystem.Instance.GetSelectionManager();
        ImGuizmoOperation operation = EditorSystem.Instance.CurGizmoOperation;
        if (!selection.IsAnyObjectSelected() || operation == ImGuizmoOperation.DRAG)
        {
            return;
        }

        GameObject lastSelected = selection.GetLastSelected();
        ImGuizmoMode mode = EditorSystem.Instance.CurGizmoTransformMode;
        // Scaling is always along the object's own axes.
        Quaternion gizmoRotation = (mode == ImGuizmoMode.LOCAL || operation == ImGuizmoOperation.SCALE) ? lastSelected.transform.rotation : Quaternion.identity;
        Vector3 pivot = selection.GetSelectionPivotPoint(EditorSystem.Instance.CurToolPosition);
        Matrix4x4 matrix = Matrix4x4.TRS(pivot, gizmoRotation, Vector3.one);
        Matrix4x4 delta = Matrix4x4.identity;

        ImGui.ImGuizmoSetDrawlist();
        ImGui.ImGuizmoSetRect(contentMin.x, contentMin.y, contentSize.x, contentSize.y);

        bool changed;
        if (UsingSnapIncrement)
        {
            Vector3 snap = operation == ImGuizmoOperation.ROTATE ? new Vector3(15f, 15f, 15f) :
                operation == ImGuizmoOperation.SCALE ? new Vector3(0.1f, 0.1f, 0.1f) : new Vector3(0.25f, 0.25f, 0.25f);
            changed = ImGui.ImGuizmoManipulateSnap(operation, mode, ref matrix, ref delta, snap);
        }
        else
        {
            changed = ImGui.ImGuizmoManipulate(operation, mode, ref matrix, ref delta);
        }

        if (!changed)
        {
            return;
        }

        for (int i = 0; i < selection.GetSelectedObjectCount(); i++)
        {
            GameObject obj = selection.GetSelectedObjectAtIndex(i);
            if (obj == null || selection.IsParentSelected(obj))
            {
                continue;
            }

            Transform tr = obj.transform;
            switch (operation)
            {
                case ImGuizmoOperation.TRANSLATE:
                    tr.position += (Vector3)delta.GetColumn(3);
                    break;
                case ImGuizmoOperation.ROTATE:
                    Quaternion deltaRotation = delta.rotation;
                    tr.position = pivot + deltaRotation * (tr.position - pivot);
                    tr.rotation = deltaRotation * tr.rotation;
                    break;
                case ImGuizmoOperation.SCALE:
                    tr.localScale = Vector3.Scale(tr.localScale, delta.lossyScale);
                    break;
            }
        }
    }

    /// <summary>
    /// A left click picks what the mouse ray hits: a gizmo handle selects its gizmo, anything else
    /// the object it belongs to; a click on nothing clears the selection unless adding to it.
    /// </summary>
    private void DoClickSelection()
    {
        if (!IsHovered || !ImGui.IsMouseClicked(ImGuiMouseButton.Left) || ImGui.ImGuizmoIsOver() || ImGui.ImGuizmoIsUsing())
        {
            return;
        }
        if (EditorSystem.Instance.CurGizmoOperation == ImGuizmoOperation.DRAG)
        {
            return;
        }

        EditorSelectionManager selection = EditorSystem.Instance.GetSelectionManager();
        if (LastRayCollided)
        {
            GameObject hitObject = LastRayHit.collider.gameObject;
            if (hitObject.TryGetComponent(out ModGizmoVisual visual))
            {
                visual.OnSelect?.Invoke();
                return;
            }

            ModTransform modTransform = hitObject.GetComponentInParent<ModTransform>();
            selection.HandleGameObjectSelection(modTransform != null ? modTransform.gameObject : hitObject, EditorSystem.Instance.IsMultiSelecting);
        }
        else if (!EditorSystem.Instance.IsMultiSelecting)
        {
            selection.DeselectAllObjectsAndGizmos();
        }
    }
}
