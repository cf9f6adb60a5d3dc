/*
 * Draws and edits an AI navigation node in the editor: a sphere at the node, direction arrows, and
 * a textured strip to each connected node. Selecting an arrow locks selection. Deselecting it
 * starts a coroutine that, one frame later, links this node to the node under the mouse ray, to
 * the node last clicked, or to a new node created at the pointer. Clicking a strip stores it in
 * static fields, so that a later delete press removes that link while drawing. Links are added in
 * both directions, but deletion removes only this node's entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ModAINavigationGizmo : SelectableModGizmo
{
    public override bool IsAIGizmo => true;


    private Color m_red = new Color(1, 0, 0, 0.5f);
    private Color m_blue = new Color32(25, 32, 255, 160);
    private Color m_green = new Color32(46, 227, 36, 128);
    private Color m_green2 = new Color32(46, 227, 36, 170);
    private Color m_yellow = new Color32(249, 197, 19, 220);
    private Color m_grey = new Color(1, 1, 1, 0.55f);
    private Color m_white = new Color(1, 1, 1, 0.55f);



    /// <summary>
    /// Shared by every gizmo of this type. It is set when any node's sphere is selected and cleared
    /// when an arrow is selected. CheckForConnection uses it as the fallback target when another
    /// gizmo is still selected.
    /// </summary>
    private static ModAINavigation lastClickedAINavNode;

    /// <summary>
    /// The owning gizmo and the target of the last selected connection strip. The delete check
    /// compares both, so only the gizmo that owns the strip removes that link.
    /// </summary>
    private static ModAINavigationGizmo lastNodeGizmo;
    private static ModAINavigation lastNodeConnection;

    private ModAINavigation m_aiNavigation;

    private readonly GizmoColorData m_boardSpaceCenterGizmoColors;
    private readonly GizmoColorData m_arrowGizmoColors;

    private readonly List<ModEditorGizmo> m_arrowGizmos = new List<ModEditorGizmo>();
    private readonly ModEditorGizmo m_connectionPreviewGizmo;
    private readonly List<ModEditorGizmo> m_connectionGizmos = new List<ModEditorGizmo>();
    private readonly ModEditorGizmo m_boardSpacePreviewGizmo;
    /// <summary>
    /// Grows in step with m_connectionGizmos. Index i pairs with ConnectedNodes[i], and neither
    /// list ever shrinks.
    /// </summary>
    private List<ModGizmoData> m_connectionGizmoData = new List<ModGizmoData>();
    private readonly ModGizmoData m_connectionPreviewGizmoData = new ModGizmoData() { refresh = true };
    private ModGizmoData m_previewSpace = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow1 = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow2 = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow3 = new ModGizmoData { refresh = true };
    private ModGizmoData m_arrow4 = new ModGizmoData { refresh = true };
    private readonly Vector3 m_mainScale = Vector3.one * 0.4f;
    /// <summary>
    /// X and z give the strip width. DrawConnection overwrites y with each strip's length before
    /// use.
    /// </summary>
    private Vector3 m_connectionScale = new Vector3(0.3f, 0f, 0.3f);
    /// <summary>
    /// Set when a right click deselects an arrow, so that OnArrowDeselected only unlocks selection
    /// and does not look for a connection.
    /// </summary>
    private bool m_cancelledConnectionEarly;
    public ModAINavigationGizmo()
    {
        m_boardSpaceCenterGizmoColors = new GizmoColorData(m_green, m_yellow, m_red);
        m_arrowGizmoColors = new GizmoColorData(m_blue, m_yellow, m_green);
        // Creates four arrow gizmos. Index 0 is also the single arrow drawn when the node has
        // connections.
        if (m_arrowGizmos.Count < 4)
        {
            for (int i = 0; i < 4; ++i)
            {
                m_arrowGizmos.Add(new ModEditorGizmo(m_arrowGizmoColors, m_selectionManager, false, false));
                m_arrowGizmos[i].OnGizmoSelected += OnArrowSelected;
                m_arrowGizmos[i].OnGizmoDeselected += OnArrowDeselected;
            }
        }

        m_gizmo.SetColorData(m_boardSpaceCenterGizmoColors);
        m_connectionPreviewGizmo = new ModEditorGizmo(new GizmoColorData(m_green2, m_red, m_green), null, true, true);
        m_boardSpacePreviewGizmo = new ModEditorGizmo(new GizmoColorData(m_green, m_green, m_yellow), null, false, true);

        m_previewSpace.mesh = m_gizmoData.mesh = StaticGizmoReferences.Instance.GizmoSphereMesh;
        m_arrow1.mesh = m_arrow2.mesh = m_arrow3.mesh = m_arrow4.mesh = StaticGizmoReferences.Instance.GizmoArrowMesh;
        m_connectionPreviewGizmoData.mesh = StaticGizmoReferences.Instance.GizmoQuad;
    }

    public override void Setup(ModBehaviour behaviour, bool constantGizmo, bool drawAsChild)
    {
        base.Setup(behaviour, constantGizmo, drawAsChild);
        // The behaviour is cached only once. The selectable object is the node's own GameObject.
        if (m_aiNavigation == null)
            m_aiNavigation = (ModAINavigation)Behaviour;
        m_selectableGameObject = m_aiNavigation.gameObject;
    }

    public override void OnDrawGizmo()
    {
        base.OnDrawGizmo();
    }

    public override void OnDrawConstantGizmo()
    {
        m_aiNavigation = (ModAINavigation)Behaviour;
        bool hasConnections = m_aiNavigation.ConnectedNodes.Length != 0;
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);

        Vector3 pos = m_aiNavigation.transform.position;
        m_gizmoData.SetTRS(pos, Quaternion.identity, m_mainScale);

        m_gizmo.Draw(m_gizmoData);

        // Arrows are lifted 0.1 above the sphere centre.
        pos += Vector3.up * 0.1f;




        Vector3 scale = Vector3.one * 1f;
        // Arrows sit 0.65 from the centre when connected and 1 otherwise.
        float offset = hasConnections ? 0.65f : 1;

        Quaternion rotation = Quaternion.identity;
        Vector3 pOffset = Vector3.zero;
        if (hasConnections)
        {
            Vector3 extraRot = Vector3.zero;
            // Adds the horizontal unit vectors pointing from each neighbour toward this node, so
            // the single arrow points away from the node's links on average. Example: neighbours
            // at +x and +z give a sum of (-1,0,-1), which normalizes to (-0.707,0,-0.707). Null
            // entries are skipped. With neighbours at +x and -x, the sum is zero, Normalize leaves
            // it zero, and the arrow sits at the centre.
            for (int i = 0; i < m_aiNavigation.ConnectedNodes.Length; ++i)
            {
                if (m_aiNavigation.ConnectedNodes[i] == null)
                    continue;
                Vector3 dir = m_aiNavigation.transform.position - m_aiNavigation.ConnectedNodes[i].transform.position;
                dir.y = 0;
                extraRot += dir.normalized;
            }
            extraRot.Normalize();
            pOffset = extraRot * offset;
            // Maps the offset through the node's local-to-world matrix and then subtracts the
            // position. This leaves the offset rotated and scaled by the node's transform.
            pOffset = m_aiNavigation.transform.localToWorldMatrix.MultiplyPoint(pOffset) - m_aiNavigation.transform.position;

            // The arrow's forward follows the node's up, and its up hint points against the
            // offset. It is then rolled 90 degrees about z.
            rotation = Quaternion.LookRotation(m_aiNavigation.transform.up, -pOffset.normalized) * Quaternion.Euler(0, 0, 90);

        }
        else
        {
            // With no links, four arrows are drawn: forward, back, right and left, each 1 unit
            // out.
            rotation = Quaternion.LookRotation(m_aiNavigation.transform.up, -m_aiNavigation.transform.forward) * Quaternion.Euler(0, 0, 90);
            pOffset = m_aiNavigation.transform.forward * offset;
        }

        int count = hasConnections ? 1 : 4;

        m_arrow1.SetTRS(pos + pOffset, rotation, scale);
        m_arrowGizmos[0].Draw(m_arrow1);
        if (count > 1)
        {
            m_arrow2.SetTRS(pos - m_aiNavigation.transform.forward * offset, Quaternion.LookRotation(m_aiNavigation.transform.up, m_aiNavigation.transform.forward) * Quaternion.Euler(0, 0, 90), scale);
            m_arrow3.SetTRS(pos + m_aiNavigation.transform.right * offset, Quaternion.LookRotation(m_aiNavigation.transform.up, -m_aiNavigation.transform.right) * Quaternion.Euler(0, 0, 90), scale);
            m_arrow4.SetTRS(pos - m_aiNavigation.transform.right * offset, Quaternion.LookRotation(m_aiNavigation.transform.up, m_aiNavigation.transform.right) * Quaternion.Euler(0, 0, 90), scale);
            m_arrowGizmos[1].Draw(m_arrow2);
            m_arrowGizmos[2].Draw(m_arrow3);
            m_arrowGizmos[3].Draw(m_arrow4);
        }



        // A right click while an arrow is selected deselects it and sets the cancel flag. The loop
        // still reports whether any arrow stays selected.
        bool anyArroyGizmosSelected = false;
        foreach (var gizmo in m_arrowGizmos)
        {
            if (m_selectionManager.IsSelected(gizmo) && EditorSystem.Instance.mouseButtonClicked[1])
            {
                m_cancelledConnectionEarly = true;
                m_selectionManager.DeselectGizmo(gizmo);
            }
            anyArroyGizmosSelected |= m_selectionManager.IsSelected(gizmo);
        }


        if (anyArroyGizmosSelected)
        {
            Vector3 endPos = Vector3.zero;
            // If the mouse ray hits a collider, the preview ends at the hit point, and the preview
            // square is raised 0.5 above it. Otherwise the ray is intersected with the horizontal
            // plane at the node's height: t = deltaY / direction.y. Example: origin y 10, node y 0
            // and direction y -0.5 give t = 20.
            if (EditorSystem.Instance.m_sceneView.LastRayCollided)
            {
                endPos = EditorSystem.Instance.m_sceneView.LastRayHit.point;
                DrawConnection(m_connectionPreviewGizmo, m_connectionPreviewGizmoData, m_aiNavigation.transform.position, endPos);
                endPos += Vector3.up * 0.5f;
            }
            else
            {
                Ray ray = EditorSystem.Instance.m_sceneView.LastRay;
                float deltaY = m_aiNavigation.transform.position.y - ray.origin.y;
                float t = deltaY / ray.direction.y;
                endPos = ray.origin + ray.direction * t;
                DrawConnection(m_connectionPreviewGizmo, m_connectionPreviewGizmoData, m_aiNavigation.transform.position, endPos);
            }

            var previewpos = endPos;
            var previewRot = Quaternion.identity;
            // Position and rotation are passed by ref to BoardNode.AlignSquare. The result is
            // tilted -90 degrees about x and lowered slightly before drawing.
            BoardNode.AlignSquare(ref previewpos, ref previewRot);
            previewRot *= Quaternion.Euler(-90, 0, 0);
            m_previewSpace.SetTRS(previewpos + new Vector3(0, -0.092f, 0), previewRot, Vector3.one);
            m_boardSpacePreviewGizmo.Draw(m_previewSpace);
        }


        // Draw connections to nodes
        for (int i = 0; i < m_aiNavigation.ConnectedNodes.Length; ++i)
        {
            // Strip gizmos are created lazily, one per index, and each is hooked to
            // OnConnectionSelected.
            if (i >= m_connectionGizmos.Count)
            {
                m_connectionGizmos.Add(new ModEditorGizmo(new GizmoColorData(m_white, m_yellow, m_green), m_selectionManager, true, false));
                m_connectionGizmos[i].OnGizmoSelected += OnConnectionSelected;
                m_connectionGizmoData.Add(new ModGizmoData { mesh = StaticGizmoReferences.Instance.GizmoQuad, material = null, refresh = true });
            }
            // Null neighbours, neighbours under the undo system's deleted root, and inactive
            // neighbours are not drawn. Their index still keeps its gizmo, so indices stay
            // aligned.
            if (m_aiNavigation.ConnectedNodes[i] == null || m_aiNavigation.ConnectedNodes[i].transform.root == EditorUndo.GetDeletedRoot() || !m_aiNavigation.ConnectedNodes[i].gameObject.activeInHierarchy)
                continue;


            var p1 = m_aiNavigation.transform.position;
            var p2 = m_aiNavigation.ConnectedNodes[i].transform.position;



            // A delete press removes entry i from this node's array only; the neighbour's back
            // link is kept. The early return skips drawing the remaining strips this frame, and
            // the static fields are left as they are.
            if (EditorSystem.Instance.deleteClicked && lastNodeGizmo == this && lastNodeConnection == m_aiNavigation.ConnectedNodes[i])
            {
                m_aiNavigation.ConnectedNodes = (ModAINavigation[])Extensions.DeleteElement(m_aiNavigation.ConnectedNodes, i, typeof(ModAINavigation));
                return;
            }
            DrawConnection(m_connectionGizmos[i], m_connectionGizmoData[i], p1, p2);




        }

    }

    /// <summary>
    /// Records this node so that an arrow released on another node can link to it.
    /// </summary>
    protected override void OnGizmoSelected()
    {
        base.OnGizmoSelected();
        lastClickedAINavNode = m_aiNavigation;
    }

    /// <summary>
    /// Clears any earlier click target and locks selection while the arrow is held.
    /// </summary>
    private void OnArrowSelected()
    {
        lastClickedAINavNode = null;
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
        Behaviour.StartCoroutine(CheckForConnection());
    }

    /// <summary>
    /// Runs as a coroutine on the behaviour. The first yield delays the unlock and every check by
    /// one frame.
    /// </summary>
    private IEnumerator CheckForConnection()
    {
        yield return null;
        m_selectionManager.LockSelection(false);

        var sceneView = EditorSystem.Instance.m_sceneView;
        if (sceneView.LastRayCollided)
        {
            // A hit on a gizmo visual invokes its OnSelect instead of linking. A hit on anything
            // under a ModAINavigation links to that node and ends the coroutine.
            var obj = sceneView.LastRayHit.collider.gameObject;
            if (obj.TryGetComponent(out ModGizmoVisual visual))
            {
                visual.OnSelect?.Invoke();
            }
            else
            {
                var aiNav = obj.GetComponentInParent<ModAINavigation>();
                if (aiNav != null)
                {
                    CreateConnection(m_aiNavigation, aiNav);
                    m_selectionManager.DeselectAllObjectsAndGizmos();
                    yield break;
                }


            }
        }

        // If no gizmo is selected, a new node is created at the hit point raised 0.25. When
        // nothing was hit, the plane intersection at this node's height is used instead. If a
        // gizmo is selected and a node was clicked, that node is linked.
        if (!m_selectionManager.AnyGizmosSelected())
        {
            //create node and connect
            var endPos = sceneView.LastRayHit.point + new Vector3(0, 0.25f, 0);
            if (!sceneView.LastRayCollided)
            {
                Ray ray = EditorSystem.Instance.m_sceneView.LastRay;
                float deltaY = m_aiNavigation.transform.position.y - ray.origin.y;
                float t = deltaY / ray.direction.y;
                endPos = ray.origin + ray.direction * t;
            }
            var aiNav = CreateNewNavPoint(endPos);

            CreateConnection(m_aiNavigation, aiNav);
            m_selectionManager.DeselectAllObjectsAndGizmos();
        }
        else if (lastClickedAINavNode != null)
        {
            CreateConnection(m_aiNavigation, lastClickedAINavNode);
            m_selectionManager.DeselectAllGizmos();
        }



        // Cleared on every path except the early yield break above.
        lastClickedAINavNode = null;
    }

    /// <summary>
    /// Adds an empty object under the editor root and places it at the position with identity
    /// rotation and unit scale. It is then moved under this node's parent.
    /// </summary>
    private ModAINavigation CreateNewNavPoint(Vector3 position)
    {
        var p = position;
        var q = Quaternion.identity;

        var go = EditorSystem.Instance.AddGameObject(ObjectType.Empty, EditorSystem.Instance.Root());
        go.AddComponent<ModAINavigation>();
        go.GetComponent<ModTransform>().SetTRS(p, q.eulerAngles, Vector3.one, false);
        go.GetComponent<ModTransform>().SetParent(m_aiNavigation.transform.parent, true);


        return go.GetComponent<ModAINavigation>();
    }

    /// <summary>
    /// Finds the selected strip and stores its target and this gizmo for the delete check. It then
    /// deselects all objects.
    /// </summary>
    private void OnConnectionSelected()
    {
        for (int i = 0; i < m_connectionGizmos.Count; i++)
        {
            if (m_selectionManager.IsSelected(m_connectionGizmos[i]))
            {
                lastNodeConnection = m_aiNavigation.ConnectedNodes[i];
                lastNodeGizmo = this;
            }
        }
        m_selectionManager.DeselectAllObjects();

    }

    /// <summary>
    /// Makes the link two-way. Each side gets the other appended only if it is not already present,
    /// so repeat calls add nothing. The arrays are resized by one and assigned back through the
    /// property. Null nodes or a self-link only log an error.
    /// </summary>
    private void CreateConnection(ModAINavigation start, ModAINavigation end)
    {
        if (start != null && end != null && start != end)
        {
            bool startConnected = false;
            for (int i = 0; i < start.ConnectedNodes.Length; ++i)
            {
                if (start.ConnectedNodes[i] == end)
                {
                    startConnected = true;
                    break;
                }
            }
            bool endConnected = false;
            for (int i = 0; i < end.ConnectedNodes.Length; ++i)
            {
                if (end.ConnectedNodes[i] == start)
                {
                    endConnected = true;
                    break;
                }
            }

            if (!startConnected)
            {
                var startConnections = start.ConnectedNodes;
                Array.Resize(ref startConnections, startConnections.Length + 1);
                startConnections[startConnections.Length - 1] = end;
                start.ConnectedNodes = startConnections;
            }
            if (!endConnected)
            {
                var endConnections = end.ConnectedNodes;
                Array.Resize(ref endConnections, endConnections.Length + 1);
                endConnections[endConnections.Length - 1] = start;
                end.ConnectedNodes = endConnections;
            }
        }
        else
        {
            Debug.LogError("Values NULL");
        }
    }

    /// <summary>
    /// The strip is centred at the midpoint and pushed 0.175 sideways, so A to B and B to A draw as
    /// parallel strips. Its length is the distance minus 0.2, and the texture repeats every 0.3
    /// units. Example: nodes 2.2 apart give a length of 2.0 and a texture scale of 2 / 0.3, about
    /// 6.67.
    /// </summary>
    private void DrawConnection(ModEditorGizmo gizmo, ModGizmoData data, Vector3 p1, Vector3 p2)
    {
        var d = (p2 - p1).normalized;
        var midpoint = (p1 + p2) * 0.5f;
        var dist = (p2 - p1).magnitude - 0.2f;
        var texSample = 0.3f;
        midpoint -= Vector3.Cross(d, Vector3.up) * 0.175f;
        gizmo.SetTextureScaleY(dist * (1 / texSample));
        var rotation = Quaternion.LookRotation(-d) * Quaternion.Euler(90, 0, 0);
        m_connectionScale.y = dist;
        data.SetTRS(midpoint, rotation, m_connectionScale);
        gizmo.Draw(data);
    }

}
