/*
 * Links selection of a behaviour's GameObject with selection of its own ModEditorGizmo, in both
 * directions. Selecting the object adds the gizmo, and selecting the gizmo adds
 * m_selectableGameObject. Deselection mirrors this. The IsSelected checks keep each side from
 * re-adding or re-removing something already in the wanted state. Each object-selection handler
 * unsubscribes itself once Behaviour is null.
 */
using UnityEngine;

public class SelectableModGizmo : ModGizmo
{
    public SelectableModGizmo()
    {
        this.m_selectionManager = EditorSystem.Instance.GetSelectionManager();
        this.m_selectionManager.OnSelectObject += this.OnBehaviourObjectSelected;
        this.m_selectionManager.OnDeselectObject += this.OnBehaviourObjectDeselected;
        // All three colours are white, so hovered, selected and normal look the same.
        this.m_gizmo = new ModEditorGizmo(new GizmoColorData(Color.white, Color.white, Color.white), this.m_selectionManager, false, true);
        this.m_gizmo.OnGizmoSelected += this.OnGizmoSelected;
        this.m_gizmo.OnGizmoDeselected += this.OnGizmoDeselected;
    }

    protected virtual void OnBehaviourObjectSelected(GameObject obj)
    {

        if (Behaviour == null)
        {
            // Only this handler detaches here. The deselect handler stays subscribed until it runs
            // with a null Behaviour.
            m_selectionManager.OnSelectObject -= this.OnBehaviourObjectSelected;
            return;
        }
        
        // Other objects' selection events are ignored. The gizmo is added only if it is not
        // already selected.
        if (Behaviour != null && obj == Behaviour.gameObject && !this.m_selectionManager.IsSelected(this.m_gizmo))
        {
            this.m_selectionManager.AddSelectedGizmo(this.m_gizmo);
        }
    }

    protected virtual void OnBehaviourObjectDeselected(GameObject obj)
    {
        if (Behaviour == null)
        {
            this.m_selectionManager.OnDeselectObject -= this.OnBehaviourObjectDeselected;
            return;
        }
        
        if (Behaviour != null && obj == Behaviour.gameObject && this.m_selectionManager.IsSelected(this.m_gizmo))
        {
            this.m_selectionManager.DeselectGizmo(this.m_gizmo);
        }
    }

    /// <summary>
    /// This acts on m_selectableGameObject, which is assigned nowhere in this class.
    /// </summary>
    protected virtual void OnGizmoSelected()
    {
        if (!this.m_selectionManager.IsSelected(this.m_selectableGameObject))
        {
            this.m_selectionManager.AddSelectedObject(this.m_selectableGameObject);
        }
    }

    protected virtual void OnGizmoDeselected()
    {
        if (this.m_selectionManager.IsSelected(this.m_selectableGameObject))
        {
            this.m_selectionManager.DeselectObject(this.m_selectableGameObject);
        }
    }

    protected EditorSelectionManager m_selectionManager;

    protected GameObject m_selectableGameObject;

    protected ModEditorGizmo m_gizmo;

    /// <summary>
    /// The object initializer uses the default struct constructor, so position, scale and the
    /// rotation components are all zero. Only refresh is set.
    /// </summary>
    protected ModGizmoData m_gizmoData = new ModGizmoData
    {
        refresh = true
    };
}
