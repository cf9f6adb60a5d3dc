/*
 * Holds the state of one clickable gizmo and feeds it to the pooled drawer. Draw fills a
 * ModGizmoData with cached hover and select callbacks, the material property block and
 * selectability, then passes it to ModGizmoDrawer. The visual later calls those callbacks back.
 * The colour is chosen in priority order: hovered, then selected, then normal. Because the refresh
 * runs after each draw and clears the hover flag, a hover shows on the next draw and must be
 * reported again every frame.
 */
using System;
using UnityEngine;

public class ModEditorGizmo
{
	public ModEditorGizmo(GizmoColorData colors, EditorSelectionManager selectionManager = null, bool hasTexture = false, bool isMultiSelectable = true)
	{
		this.m_gizmoColors = colors;
		this.m_selectionManager = selectionManager;
		this.m_isMultiSelectable = isMultiSelectable;
		this.m_hasTexture = hasTexture;
		// These delegates are created once and reused by every Draw, so drawing allocates no new
		// delegate.
		this.m_cachedOnHover = new Action(this.OnHover);
		this.m_cachedOnSelect = new Action(this.OnSelect);
		this.m_matProps = new MaterialPropertyBlock();
		this.RefreshMatProps();
	}

	public bool IsHovered
	{
		get
		{
			return this.m_isHovered;
		}
	}

	public void SetColorData(GizmoColorData colors)
	{
		this.m_gizmoColors = colors;
	}

	/// <summary>
	/// The scale stays at 0 until it is set. Like SetColorData, it takes effect only at the next
	/// RefreshMatProps.
	/// </summary>
	public void SetTextureScaleY(float scale)
	{
		this.m_textureScaleY = scale;
	}

	public void RefreshGizmo()
	{
		this.RefreshMatProps();
		this.m_isHovered = false;
	}

	private void RefreshMatProps()
	{
		this.m_matProps.SetFloat("_TextureAlpha", this.m_hasTexture ? 1f : 0f);
		this.m_matProps.SetFloat("_TextureScaleY", this.m_textureScaleY);
		if (this.IsHovered)
		{
			this.m_matProps.SetColor("_Color", this.m_gizmoColors.HoveredColor);
			return;
		}
		if (this.m_selectionManager != null && this.m_selectionManager.IsSelected(this))
		{
			this.m_matProps.SetColor("_Color", this.m_gizmoColors.SelectedColor);
			return;
		}
		this.m_matProps.SetColor("_Color", this.m_gizmoColors.NormalColor);
	}

	public void Draw(ModGizmoData data)
	{
		// data is a copy, so defaults filled in here never reach the caller's ModGizmoData.
		if (data.material == null)
		{
			data.material = StaticGizmoReferences.Instance.StandardMat;
		}
		data.onHover = this.m_cachedOnHover;
		data.onSelect = this.m_cachedOnSelect;
		// Without a selection manager, the gizmo is drawn but its collider stays disabled, so it
		// cannot be clicked.
		data.isSelectable = (this.m_selectionManager != null);
		data.matProps = this.m_matProps;
		ModGizmoDrawer.DrawGizmo(data);
		if (data.refresh)
		{
			this.RefreshGizmo();
		}
	}

	public void OnHover()
	{
		this.m_isHovered = true;
	}

	protected virtual void OnSelect()
	{
		// Multi-selectable gizmos pass the current multi-select state to the manager. The others
		// replace the gizmo selection with this one.
		if (this.m_isMultiSelectable)
		{
			EditorSystem.Instance.GetSelectionManager().HandleGizmoSelection(this, EditorSystem.Instance.IsMultiSelecting);
			return;
		}
		EditorSystem.Instance.GetSelectionManager().SetSelectedGizmo(this);
	}

	public bool IsMultiSelectable()
	{
		return this.m_isMultiSelectable;
	}

	public Action OnGizmoSelected;

	public Action OnGizmoDeselected;

	private bool m_isHovered;

	private readonly MaterialPropertyBlock m_matProps;

	private GizmoColorData m_gizmoColors;

	private readonly bool m_hasTexture;

	private float m_textureScaleY;

	private readonly EditorSelectionManager m_selectionManager;

	private readonly bool m_isMultiSelectable;

	private readonly Action m_cachedOnHover;

	private readonly Action m_cachedOnSelect;
}
