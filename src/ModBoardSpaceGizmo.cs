/*
 * Draws and edits a board space in the scene editor: a pin for the space, a chest preview where a
 * goal can spawn, direction arrows, and a flat quad for each forward connection. Dragging from an
 * arrow locks selection and previews a line to the cursor plus a snapped preview space. When the
 * arrow is released, CheckForConnection waits a frame and then links to a clicked board node,
 * creates a new space at the cursor and links to it, or links to the last clicked node.
 * CreateConnection keeps links paired, with a Forward entry on the start node and a Back entry on
 * the end node. Static fields let every instance see the registered spaces, the last clicked node
 * and the last selected connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModBoardSpaceGizmo : SelectableModGizmo
{
    #region Variables

    /// <summary>
    /// Base palette; the GizmoColorData sets below and GetConnectionColor each combine three of
    /// these.
    /// </summary>
    private readonly Color m_red = new Color(1, 0, 0, 0.5f);
    private readonly Color m_cyan = new Color32(111, 220, 255, 200);
    private readonly Color m_blue = new Color32(25, 32, 255, 160);
    private readonly Color m_green = new Color32(46, 227, 36, 128);
    private readonly Color m_green2 = new Color32(46, 227, 36, 170);
    private readonly Color m_lightGreen = new Color32(244, 255, 104, 128);
    private readonly Color m_yellow = new Color32(249, 197, 19, 220);
    private readonly Color m_orange = new Color32(255, 165, 40, 220);
    private readonly Color m_grey = new Color(0.5f, 0.5f, 0.5f, 0.55f);
    private readonly Color m_white = new Color(1.0f, 1.0f, 1.0f, 0.55f);

    #region Board Space Gizmo Colors

    /// <summary>
    /// Chest colours are green normally and grey when the node is DisabledOnStart, as chosen in
    /// OnDrawGizmo.
    /// </summary>
    private readonly GizmoColorData m_chestGizmoColors;
    private readonly GizmoColorData m_potentiallyDisabledChestGizmoColors;

    /// <summary>
    /// Pin colour sets picked in OnDrawConstantGizmo: disabled wins, then nodes that cost a step
    /// get the normal set, and all others get the non-landable set.
    /// </summary>
    private readonly GizmoColorData m_boardSpaceCenterGizmoColors;
    private readonly GizmoColorData m_boardSpaceNonLandableCenterGizmoColors;
    private readonly GizmoColorData m_boardSpaceDisabledGizmoColors;
    private readonly GizmoColorData m_arrowGizmoColors;

    #endregion

    private readonly ModEditorGizmo m_chestGizmo;
    /// <summary>
    /// Four arrow gizmos, index-matched to m_arrow1..m_arrow4; index 0 is the middle arrow, drawn
    /// whether or not the node has connections.
    /// </summary>
    private readonly List<ModEditorGizmo> m_arrowGizmos = new List<ModEditorGizmo>();
    private ModGizmoData m_chestPreviewGizmoData = new ModGizmoData { refresh = true };

    /// <summary>
    /// Grown lazily in OnDrawConstantGizmo so index i matches m_node.nodeConnections[i]; entries
    /// are only appended, never removed.
    /// </summary>
    private readonly List<ModEditorGizmo> m_connectionGizmos = new List<ModEditorGizmo>();
    private List<ModGizmoData> m_connectionGizmoData = new List<ModGizmoData>();

    /// <summary>
    /// Line drawn from this node to the cursor while an arrow is selected.
    /// </summary>
    private readonly ModEditorGizmo m_connectionPreviewGizmo;
    private readonly ModGizmoData m_connectionPreviewGizmoData = new ModGizmoData { refresh = true };

    /// <summary>
    /// Snapped board-space mesh shown where a new space would be created.
    /// </summary>
    private ModGizmoData m_previewSpace = new ModGizmoData { refresh = true };

    private ModGizmoData m_mainGizmo = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow1 = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow2 = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow3 = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow4 = new ModGizmoData { refresh = true };

    private readonly ModEditorGizmo m_boardSpacePreviewGizmo;

    private ModBoardSpace m_boardSpace;
    private BoardNode m_node;

    /// <summary>
    /// Set when a right click cancels an arrow drag, so OnArrowDeselected only unlocks selection
    /// and makes no connection.
    /// </summary>
    private bool m_cancelledConnectionEarly;

    /// <summary>
    /// One scale reused by every DrawConnection call: x is overwritten with the width and y with
    /// the length on each call.
    /// </summary>
    private Vector3 m_connectionScale = new Vector3(0.3f, 0, 0.3f);

    /// <summary>
    /// Every board space GameObject drawn by any instance; used to hide the drop preview over an
    /// existing space, with destroyed entries pruned during that scan.
    /// </summary>
    private static readonly List<GameObject> m_boardNodes = new List<GameObject>();

    /// <summary>
    /// Set when a space's gizmo is selected, cleared when an arrow is selected and at the end of
    /// CheckForConnection; used there as a fallback target.
    /// </summary>
    private static BoardNode lastClickedBoardNode;
    /// <summary>
    /// Connection whose quad was selected last; pressing delete removes it during the next constant
    /// draw.
    /// </summary>
    private static BoardNodeConnection lastNodeConnection;
    #endregion

    #region Constructor

    /// <summary>
    /// Builds the colour sets, the chest gizmo, four arrow gizmos wired to the selection handlers,
    /// and the two preview gizmos, then assigns meshes from StaticGizmoReferences.Instance.
    /// </summary>
    public ModBoardSpaceGizmo()
    {
        m_boardSpaceCenterGizmoColors = new GizmoColorData(m_green, m_yellow, m_red);
        m_boardSpaceNonLandableCenterGizmoColors = new GizmoColorData(m_lightGreen, m_yellow, m_red);
        m_boardSpaceDisabledGizmoColors = new GizmoColorData(m_grey, m_yellow, m_red);
        m_arrowGizmoColors = new GizmoColorData(m_blue, m_yellow, m_green);
        m_chestGizmoColors = new GizmoColorData(m_green, m_green, m_green);
        m_potentiallyDisabledChestGizmoColors = new GizmoColorData(m_grey, m_grey, m_grey);
        
        m_chestGizmo = new ModEditorGizmo(m_chestGizmoColors, null, false, true);
        if (m_arrowGizmos.Count < 4)
        {
            for (int i = 0; i < 4; i++)
            {
                // Arrows get m_selectionManager, while the chest and preview gizmos get null.
                m_arrowGizmos.Add(new ModEditorGizmo(m_arrowGizmoColors, m_selectionManager, false, false));
                m_arrowGizmos[i].OnGizmoSelected += OnArrowSelected;
                m_arrowGizmos[i].OnGizmoDeselected += OnArrowDeselected;
            }
        }

        // Default pin colours; OnDrawConstantGizmo replaces them on every draw.
        m_gizmo.SetColorData(m_boardSpaceCenterGizmoColors);

        m_connectionPreviewGizmo = new ModEditorGizmo(new GizmoColorData(m_green2, m_red, m_green), null, true, true);
        m_boardSpacePreviewGizmo = new ModEditorGizmo(new GizmoColorData(m_green, m_green, m_yellow), null, false, true);

        // Setup mesh gizmos
        m_chestPreviewGizmoData.mesh = StaticGizmoReferences.Instance.GizmoChestMesh;
        m_previewSpace.mesh = StaticGizmoReferences.Instance.GizmoBoardSpaceMesh;
        m_mainGizmo.mesh = StaticGizmoReferences.Instance.GizmoPinMesh;
        m_arrow1.mesh = m_arrow2.mesh = m_arrow3.mesh = m_arrow4.mesh = StaticGizmoReferences.Instance.GizmoArrowMesh;
        m_connectionPreviewGizmoData.mesh = StaticGizmoReferences.Instance.GizmoQuad;
    }

    /// <summary>
    /// Caches the board space cast from Behaviour and its board node on the first call only, then
    /// makes the space's GameObject the selectable object; the explicit cast throws if Behaviour is
    /// another type.
    /// </summary>
    public override void Setup(ModBehaviour behaviour, bool constantGizmo, bool drawAsChild)
    {
        base.Setup(behaviour, constantGizmo, drawAsChild);

        if (m_boardSpace == null)
        {
            m_boardSpace = (ModBoardSpace)Behaviour;
        }
        if (m_node == null && m_boardSpace != null)
        {
            m_node = m_boardSpace.GetBoardNode();
        }

        m_selectableGameObject = m_boardSpace.gameObject;
    }

    #endregion

    #region Gizmo Drawing
    /// <summary>
    /// Draws the chest preview at the node's goal spawn transform, but only when the node can
    /// support a basic goal spawn.
    /// </summary>
    public override void OnDrawGizmo()
    {
        m_node.GetGoalSpawnTransform(out Vector3 chestPosition, out Quaternion chestRotation);
        if (m_boardSpace != null && m_boardSpace.GetBoardNode().CanSupportGoalSpawnBasic())
        {
            if (m_node.DisabledOnStart)
            {
                m_chestGizmo.SetColorData(m_potentiallyDisabledChestGizmoColors);
            }
            else
            {
                m_chestGizmo.SetColorData(m_chestGizmoColors);
            }
            m_chestPreviewGizmoData.SetTRS(chestPosition, chestRotation, Vector3.one);
            m_chestGizmo.Draw(m_chestPreviewGizmoData);
        }
    }

    /// <summary>
    /// Runs on every editor draw. It resolves the space and node if needed, registers this space,
    /// draws the pin and arrows, draws the drag preview while an arrow is held, and then draws or
    /// deletes each forward connection.
    /// </summary>
    public override void OnDrawConstantGizmo()
    {
        if (m_boardSpace == null)
        {
            m_boardSpace = (ModBoardSpace)Behaviour;
        }
        if (m_boardSpace != null && m_node == null)
        {
            m_node = m_boardSpace.GetBoardNode();
        }

        if (!m_boardNodes.Contains(Behaviour.gameObject))
        {
            m_boardNodes.Add(Behaviour.gameObject);
        }

        if (m_node.DisabledOnStart)
        {
            m_gizmo.SetColorData(m_boardSpaceDisabledGizmoColors);
        }
        else if (m_node.CostsAStepToPass())
        {
            m_gizmo.SetColorData(m_boardSpaceCenterGizmoColors);
        }
        else
        {
            m_gizmo.SetColorData(m_boardSpaceNonLandableCenterGizmoColors);
        }

        // Counts every entry, including null ones and Back entries.
        bool hasConnection = m_node.nodeConnections.Length != 0;
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);

        // Draw pin model.
        Vector3 position = m_boardSpace.transform.position + Vector3.up * 0.2f;
        Vector3 scale = new Vector3(2, 2, 2);
        m_mainGizmo.SetTRS(position, Quaternion.identity, scale);
        m_gizmo.Draw(m_mainGizmo);

        // Arrows sit 0.1 above the pin base, so 0.3 above the space.
        position += Vector3.up * 0.1f;

        // Draw arrows.
        Vector3 arrowScale = Vector3.one * 1f;
        // With connections, one arrow sits 0.65 out; without any, four arrows sit 1 unit out.
        float arrowOffset = hasConnection ? 0.65f : 1f;

        // Middle arrow
        Quaternion middleArrowRotation = Quaternion.identity;
        Vector3 middleArrowDirection = Vector3.zero;
        // The middle arrow points away from the mean direction to its neighbours; one neighbour 3
        // units along +x gives dir (-1,0,0), so the arrow sits 0.65 toward -x.
        if (hasConnection)
        {
            Vector3 averageDirection = Vector3.zero;

            for (int i = 0; i < m_node.nodeConnections.Length; i++)
            {
                // Null entries are skipped; if all are skipped, the sum stays zero and Normalize
                // leaves it zero.
                if (m_node.nodeConnections[i]?.node == null)
                {
                    continue;
                }

                Vector3 dir = m_node.transform.position - m_node.nodeConnections[i].node.transform.position;
                // Height differences are flattened so the arrow stays level.
                dir.y = 0;

                averageDirection += dir.normalized;
            }
            averageDirection.Normalize();

            middleArrowDirection = averageDirection * arrowOffset;
            // The offset is treated as node-local and turned into a world offset, applying the
            // node's rotation and scale.
            middleArrowDirection = m_node.transform.localToWorldMatrix.MultiplyPoint(middleArrowDirection) - m_node.transform.position;

            // The forward axis is the node's up and the up hint is opposite the offset; every
            // arrow uses the same 90 degree roll about z.
            middleArrowRotation = Quaternion.LookRotation(m_node.transform.up, -middleArrowDirection.normalized) * Quaternion.Euler(0, 0, 90);
        }
        else
        {
            middleArrowRotation = Quaternion.LookRotation(m_node.transform.up, -m_boardSpace.transform.forward) * Quaternion.Euler(0, 0, 90);
            middleArrowDirection = m_boardSpace.transform.forward * arrowOffset;
        }

        int arrowsCount = hasConnection ? 1 : 4;
        m_arrow1.SetTRS(position + middleArrowDirection, middleArrowRotation, arrowScale);
        m_arrowGizmos[0].Draw(m_arrow1);

        if (arrowsCount > 1)
        {
            // Without connections, the other three arrows point back, right and left relative to
            // the space.
            m_arrow2.SetTRS(position - m_boardSpace.transform.forward * arrowOffset, Quaternion.LookRotation(m_boardSpace.transform.up, m_boardSpace.transform.forward) * Quaternion.Euler(0, 0, 90), arrowScale);

            m_arrow3.SetTRS(position + m_boardSpace.transform.right * arrowOffset, Quaternion.LookRotation(m_boardSpace.transform.up, -m_boardSpace.transform.right) * Quaternion.Euler(0, 0, 90), arrowScale);

            m_arrow4.SetTRS(position - m_boardSpace.transform.right * arrowOffset, Quaternion.LookRotation(m_boardSpace.transform.up, m_boardSpace.transform.right) * Quaternion.Euler(0, 0, 90), arrowScale);

            m_arrowGizmos[1].Draw(m_arrow2);
            m_arrowGizmos[2].Draw(m_arrow3);
            m_arrowGizmos[3].Draw(m_arrow4);
        }

        bool aGizmoIsSelected = false;

        foreach (var arrowGizmo in m_arrowGizmos)
        {
            // A right click while an arrow is held cancels the drag; the flag is set before
            // DeselectGizmo so OnArrowDeselected sees it.
            if (m_selectionManager.IsSelected(arrowGizmo) && EditorSystem.Instance.mouseButtonClicked[1])
            {
                m_cancelledConnectionEarly = true;
                m_selectionManager.DeselectGizmo(arrowGizmo);
            }
            aGizmoIsSelected |= m_selectionManager.IsSelected(arrowGizmo);
        }

        if (aGizmoIsSelected)
        {
            Vector3 endPosition = Vector3.zero;

            // On a hit, the preview line ends at the hit point and the snap point is raised 0.5.
            if (EditorSystem.Instance.m_sceneView.LastRayCollided)
            {
                endPosition = EditorSystem.Instance.m_sceneView.LastRayHit.point;
                DrawConnection(m_connectionPreviewGizmo, m_connectionPreviewGizmoData, m_node.transform.position, endPosition, BoardNodeTransition.Walking);
                endPosition += Vector3.up * 0.5f;
            }
            else
            {
                Ray ray = EditorSystem.Instance.m_sceneView.LastRay;
                // Otherwise the ray is cut with the horizontal plane at the node's height: t =
                // (nodeY - originY) / dirY, so origin y 10, dir y -0.5 and node y 0 give t 20.
                float distanceToPlane = (m_node.transform.position.y - ray.origin.y) / ray.direction.y;
                endPosition = ray.origin + (ray.direction * distanceToPlane);
                DrawConnection(m_connectionPreviewGizmo, m_connectionPreviewGizmoData, m_node.transform.position, endPosition, BoardNodeTransition.Walking);
            }

            Vector3 alignedPos = endPosition;
            Quaternion alignedRot = Quaternion.identity;

            // AlignSquare adjusts position and rotation in place; the extra -90 degrees about x is
            // applied to the preview mesh.
            BoardNode.AlignSquare(ref alignedPos, ref alignedRot);
            alignedRot *= Quaternion.Euler(-90, 0, 0);

            bool overlappingTwoNodes = false;
            // Iterates backwards so RemoveAt on destroyed entries does not skip the next item.
            for (int i = m_boardNodes.Count - 1; i >= 0; i--)
            {
                if (m_boardNodes[i] == null)
                {
                    m_boardNodes.RemoveAt(i);
                    continue;
                }

                if (!m_boardNodes[i].activeSelf || !m_boardNodes[i].activeInHierarchy)
                {
                    continue;
                }

                // A squared distance below 1 means within 1 unit; a space 0.8 away gives 0.64 and
                // hides the preview.
                if (((alignedPos) - m_boardNodes[i].transform.position).sqrMagnitude < 1f)
                {
                    overlappingTwoNodes = true;
                    break;
                }
            }

            if (!overlappingTwoNodes)
            {
                m_previewSpace.SetTRS(alignedPos + new Vector3(0f, -0.092f, 0f), alignedRot, Vector3.one);
                m_boardSpacePreviewGizmo.Draw(m_previewSpace);
            }
        }

        // Draw curve color
        for (int i = 0; i < m_node.nodeConnections.Length; i++)
        {
            if (i >= m_connectionGizmos.Count)
            {
                GizmoColorData colorData = GetConnectionColor(m_node.nodeConnections[i]);
                m_connectionGizmos.Add(new ModEditorGizmo(colorData, m_selectionManager, true, false));
                m_connectionGizmos[i].OnGizmoSelected += OnConnectionSelected;

                m_connectionGizmoData.Add(new ModGizmoData() { mesh = StaticGizmoReferences.Instance.GizmoQuad, material = null, refresh = true });
            }

            // Only Forward entries are drawn, and only when the target exists, is active and is
            // not under the undo deleted root, so each paired link is drawn once from its start
            // node.
            if (m_node.nodeConnections[i] != null && m_node.nodeConnections[i].node != null && m_node.nodeConnections[i].node.transform.root != EditorUndo.GetDeletedRoot() && m_node.nodeConnections[i].node.gameObject.activeInHierarchy && m_node.nodeConnections[i].connection_type == BoardNodeConnectionDirection.Forward)
            {
                Vector3 startPos = m_node.transform.position;
                Vector3 endPos = m_node.nodeConnections[i].node.transform.position;

                // Pressing delete while this connection is selected removes both halves of the
                // link.
                if (EditorSystem.Instance.deleteClicked && m_node.nodeConnections[i] == lastNodeConnection)
                {
                    // Drops every entry on the target that points back to this node.
                    m_node.nodeConnections[i].node.nodeConnections = System.Array.FindAll(m_node.nodeConnections[i].node.nodeConnections, bnc => bnc.node != m_node);
                    m_node.nodeConnections = System.Array.FindAll(m_node.nodeConnections, bnc => bnc != m_node.nodeConnections[i]);
                } 
                else
                {
                    m_connectionGizmos[i].SetColorData(GetConnectionColor(m_node.nodeConnections[i]));

                    DrawConnection(m_connectionGizmos[i], m_connectionGizmoData[i], startPos, endPos, m_node.nodeConnections[i].transition);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Colour priority is disabled, then random teleport, then jumping, then any other transition;
    /// a null connection logs a warning and gets all red.
    /// </summary>
    private GizmoColorData GetConnectionColor(BoardNodeConnection connection)
    {
        if (connection == null)
        {
            Debug.LogWarning($"Tried to set color of a null connection! Setting color as red."); 
            return new GizmoColorData(m_red, m_red, m_red);
        }

        GizmoColorData color;

        if (connection.disabledOnStart)
        {
            color = new GizmoColorData(m_grey, m_yellow, m_green);
        }
        else if (connection.transition == BoardNodeTransition.RandomTeleport)
        {
            color = new GizmoColorData(m_cyan, m_yellow, m_green);
        }
        else if (connection.transition == BoardNodeTransition.Jumping)
        {
            color = new GizmoColorData(m_orange, m_yellow, m_green);
        }
        else
        {
            color = new GizmoColorData(m_white, m_yellow, m_green);
        }
        return color;
    }

    #region Gizmo Select

    protected override void OnGizmoSelected()
    {
        base.OnGizmoSelected();
        // Recorded so that releasing another space's arrow over nothing selected can still connect
        // to this node.
        lastClickedBoardNode = m_node;
    }

    private void OnArrowSelected()
    {
        lastClickedBoardNode = null;
        // Selection stays locked while an arrow is held; OnArrowDeselected or CheckForConnection
        // unlocks it.
        m_selectionManager.LockSelection(true);
    }

    private void OnArrowDeselected()
    {
        if (m_cancelledConnectionEarly)
        {
            m_cancelledConnectionEarly = false;
            m_selectionManager.LockSelection(false);
            return;
        }
        // The connection check runs as a coroutine on the behaviour, so it starts a frame later.
        Behaviour.StartCoroutine(CheckForConnection());
    }

    /// <summary>
    /// After waiting one frame, it unlocks selection and reads the last scene ray. A hit on a gizmo
    /// visual invokes its OnSelect and falls through. A hit under a BoardNode connects to that node
    /// and stops. With no gizmo selected, it creates a new space at the cursor and connects to it.
    /// Otherwise it connects to lastClickedBoardNode.
    /// </summary>
    private IEnumerator CheckForConnection()
    {
        yield return null;

        m_selectionManager.LockSelection(false);

        SceneViewWidget sceneView = EditorSystem.Instance.m_sceneView;

        if (sceneView.LastRayCollided)
        {
            GameObject hitGO = sceneView.LastRayHit.collider.gameObject;

            if (hitGO.TryGetComponent<ModGizmoVisual>(out var gizmoVisual))
            {
                gizmoVisual.OnSelect?.Invoke();
                
            }
            else
            {
                BoardNode node = hitGO.GetComponentInParent<BoardNode>();
                if (node != null)
                {
                    CreateConnection(m_node, node);
                    m_selectionManager.DeselectAllObjectsAndGizmos();
                    yield break;
                }
            }
        }

        if (!m_selectionManager.AnyGizmosSelected())
        {
            // The hit point raised 0.25 is used when the ray collided; otherwise the plane
            // intersection below replaces it.
            Vector3 endPosition = sceneView.LastRayHit.point + new Vector3(0, 0.25f, 0);
            if (!sceneView.LastRayCollided)
            {
                Ray ray = EditorSystem.Instance.m_sceneView.LastRay;
                float distanceToPlane = (m_node.transform.position.y - ray.origin.y) / ray.direction.y;
                // !(d > 0) rejects negative, zero and NaN distances, and the infinity check
                // rejects a ray parallel to the plane; origin y 10, dir y 0.2 and node y 0 give
                // -50, which is rejected.
                if (!(distanceToPlane > 0f) || float.IsInfinity(distanceToPlane))
                {
                    lastClickedBoardNode = null;
                    yield break;
                }
                endPosition = ray.origin + (ray.direction * distanceToPlane);
            }
            
            BoardNode createdBoardNode = CreateNewBoardNode(endPosition);
            CreateConnection(m_node, createdBoardNode);
            m_selectionManager.DeselectAllObjectsAndGizmos();
        }
        else if (lastClickedBoardNode != null)
        {
            CreateConnection(m_node, lastClickedBoardNode);
            m_selectionManager.DeselectAllGizmos();
        }
        lastClickedBoardNode = null;
    }

    /// <summary>
    /// Snaps the position, adds a BoardSpace under the editor root, applies the pose through
    /// ModTransform, then reparents it to this node's parent and returns its board node.
    /// </summary>
    private BoardNode CreateNewBoardNode(Vector3 position)
    {
        Vector3 alignedPos = position;
        Quaternion alignedRot = Quaternion.identity;

        BoardNode.AlignSquare(ref alignedPos, ref alignedRot);
        UnityEngine.GameObject go = EditorSystem.Instance.AddGameObject(ObjectType.BoardSpace, EditorSystem.Instance.Root());

        go.GetComponent<ModTransform>().SetTRS(alignedPos, alignedRot.eulerAngles, Vector3.one, false);
        go.GetComponent<ModTransform>().SetParent(m_node.transform.parent, true);

        return go.GetComponent<ModBoardSpace>().GetBoardNode();
    }

    /// <summary>
    /// Maps the selected connection gizmo's index to the entry at the same index in
    /// nodeConnections, then deselects scene objects.
    /// </summary>
    private void OnConnectionSelected()
    {
        for (int i = 0; i < m_connectionGizmos.Count; i++)
        {
            if (m_selectionManager.IsSelected(m_connectionGizmos[i]))
            {
                lastNodeConnection = m_node.nodeConnections[i];
            }
        }
        m_selectionManager.DeselectAllObjects();
    }
    #endregion

    /// <summary>
    /// Refuses graveyard targets. Otherwise it makes sure start has a Forward entry to end and end
    /// has a Back entry to start, flipping an existing entry's direction or appending a Walking
    /// one. Calling it again for the same pair leaves both arrays unchanged.
    /// </summary>
    private void CreateConnection(BoardNode start, BoardNode end)
    {
        if (end.BaseNodeType == BoardNodeType.Graveyard)
        {
            Debug.LogError("Graveyard nodes should not have incoming connections");
            return;
        }

        if (start != null && end != null && start != end)
        {
            bool connectionExists = false;
            for (int i = 0; i < start.nodeConnections.Length; i++)
            {
                // Only the first entry pointing at end is considered.
                if (start.nodeConnections[i].node == end)
                {
                    connectionExists = true;

                    if (start.nodeConnections[i].connection_type == BoardNodeConnectionDirection.Forward)
                    {
                        break;
                    }
                    start.nodeConnections[i].connection_type = BoardNodeConnectionDirection.Forward;
                    break;
                }
            }

            bool connectionExistsFlipped = false;
            for (int i = 0; i < end.nodeConnections.Length; i++)
            {
                if (end.nodeConnections[i].node == start)
                {
                    connectionExistsFlipped = true;

                    if (end.nodeConnections[i].connection_type == BoardNodeConnectionDirection.Back)
                    {
                        break;
                    }
                    end.nodeConnections[i].connection_type = BoardNodeConnectionDirection.Back;
                    break;
                }
            }

            if (!connectionExists)
            {
                // Array.Resize replaces the array with a copy one slot longer; the new last slot
                // gets the entry.
                System.Array.Resize(ref start.nodeConnections, start.nodeConnections.Length + 1);
                start.nodeConnections[start.nodeConnections.Length - 1] = new BoardNodeConnection { connection_type = BoardNodeConnectionDirection.Forward, node = end, transition = BoardNodeTransition.Walking };
            }
            if (!connectionExistsFlipped)
            {
                System.Array.Resize(ref end.nodeConnections, end.nodeConnections.Length + 1);
                end.nodeConnections[end.nodeConnections.Length - 1] = new BoardNodeConnection { connection_type = BoardNodeConnectionDirection.Back, node = start, transition = BoardNodeTransition.Walking };
            }
        }
        else
        {
            Debug.LogError("Values NULL");
        }
    }

    /// <summary>
    /// Draws a flat quad centred between the two points, 1 unit shorter than their distance. For p1
    /// (0,0,0) and p2 (4,0,0) on a walking link, the centre is (2,0,0), the length 3, the width 0.3
    /// and the texture scale y 3 / 0.3 = 10.
    /// </summary>
    private void DrawConnection(ModEditorGizmo gizmo, ModGizmoData data, Vector3 p1, Vector3 p2, BoardNodeTransition transitionType)
    {
        Vector3 directionVector = (p2 - p1).normalized;
        Vector3 connectionPosition = (p1 + p2) / 2f;
        float distance = (p2 - p1).magnitude - 1;

        float width;
        if (transitionType == BoardNodeTransition.RandomTeleport)
        {
            data.material = StaticGizmoReferences.Instance.TeleportTransitionMat;
            width = 0.5f;
        }
        else if (transitionType == BoardNodeTransition.Jumping)
        {
            data.material = StaticGizmoReferences.Instance.JumpTransitionMat;
            width = 0.6f;
        }
        else
        {
            data.material = null;
            width = 0.3f;
        }
        // Tiles the texture along the length in proportion to the width.
        gizmo.SetTextureScaleY(distance * (1 / width));

        // Faces along the link, then tilts 90 degrees about x to lay the quad flat.
        Quaternion connectionRotation = Quaternion.LookRotation(-directionVector) * Quaternion.Euler(90, 0, 0);
        m_connectionScale.x = width;
        m_connectionScale.y = distance;

        data.SetTRS(connectionPosition, connectionRotation, m_connectionScale);
        gizmo.Draw(data);
    }
}
