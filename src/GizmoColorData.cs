/*
 * Three fixed colours for a gizmo's normal, hovered and selected states. ModEditorGizmo picks one
 * of them when it refreshes.
 */
using UnityEngine;

public struct GizmoColorData
{
	public GizmoColorData(Color32 normal, Color32 hover, Color32 selected)
	{
		this.NormalColor = normal;
		this.HoveredColor = hover;
		this.SelectedColor = selected;
	}

	public readonly Color32 NormalColor;
	public readonly Color32 HoveredColor;
	public readonly Color32 SelectedColor;
}
