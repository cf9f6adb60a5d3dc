/*
 * Each frame that gizmo icons are shown, draws the gizmos of behaviours under the selected
 * objects. The gizmo list is cached and rebuilt only when the selection differs from a stored
 * copy, compared by count and order. A rebuild keeps only selected objects with no selected
 * ancestor. It then gathers ModBehaviours from their active children and keeps gizmos marked
 * DrawAsChild whose behaviour is active and enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectedColliderGizmoDrawer : MonoBehaviour
{
    private EditorSelectionManager m_selectionManager;

    private List<GameObject> m_curObjects = new List<GameObject>();

    private List<ModGizmo> m_gizmos = new List<ModGizmo>();

    private GameObject[] m_lastSelection;

    private void Awake()
    {
        m_selectionManager = EditorSystem.Instance.GetSelectionManager();
    }

    // Update is called once per frame
    private void Update()
    {
        // While icons are hidden, the cache is not checked. A selection change is picked up when
        // they are shown again.
        if (EditorSystem.Instance.ShowGizmoIcons)
        {
            DrawSelectedCollidersGizmos();
        }
    }

    private void DrawSelectedCollidersGizmos()
    {
        // Check if the selection has changed
        if (SelectionChanged())
        {
            RebuildGizmoList();
        }

        // Loop through the cached gizmos
        foreach (ModGizmo gizmo in this.m_gizmos)
        {
            // This skips gizmos whose behaviour was destroyed after the cache was built. Active
            // state is checked only at rebuild.
            if (gizmo != null && gizmo.Behaviour != null)
            {
                gizmo.OnDrawGizmo();
            }
        }
    }

    private bool SelectionChanged()
    {
        // The copy is null until the first rebuild, so the first shown frame always rebuilds.
        if (m_lastSelection == null) return true;

        List<GameObject> currentSelection = m_selectionManager.SelectedObjects;

        if (m_lastSelection.Length != currentSelection.Count) return true;

        for (int i = 0; i < currentSelection.Count; i++)
        {
            if (currentSelection[i] != m_lastSelection[i])
                return true;
        }

        return false;
    }

    private void RebuildGizmoList()
    {
        this.m_curObjects.Clear();
        this.m_gizmos.Clear();

        List<GameObject> selectedObjects = m_selectionManager.SelectedObjects;
        
        // The selection is copied to an array so later changes to the manager's list can be
        // detected.
        m_lastSelection = selectedObjects.ToArray();

        for (int i = 0; i < selectedObjects.Count; i++)
        {
            Transform curObject = selectedObjects[i].transform;
            bool isChild = false;

            // Check if any ancestor of this object is also selected
            while (curObject.parent != null && !isChild)
            {
                for (int j = 0; j < selectedObjects.Count; j++)
                {
                    if (i == j) continue; // Skip checking against itself

                    if (selectedObjects[j].transform == curObject.parent)
                    {
                        isChild = true;
                        break;
                    }
                }

                if (!isChild)
                {
                    curObject = curObject.parent;
                }
            }

            // If none of its ancestors are selected, add it to curObjects
            if (!isChild)
            {
                m_curObjects.Add(selectedObjects[i]);
            }
        }

        foreach (GameObject gameObject in this.m_curObjects)
        {
            // Without the includeInactive argument, behaviours on inactive children are not
            // collected.
            ModBehaviour[] behaviours = gameObject.GetComponentsInChildren<ModBehaviour>();
            foreach (ModBehaviour behaviour in behaviours)
            {
                ModGizmo gizmo = behaviour.GetCurGizmo();
                if (gizmo != null && gizmo.DrawAsChild && gizmo.Behaviour != null && gizmo.Behaviour.isActiveAndEnabled)
                {
                    m_gizmos.Add(gizmo);
                    gizmo.OnDrawGizmo();
                }
            }
        }
    }

}
