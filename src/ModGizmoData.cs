/*
 * Describes one gizmo draw and is passed by value from ModEditorGizmo through ModGizmoDrawer to
 * ModGizmoVisual. The position constructor gives identity rotation, unit scale and refresh on. The
 * parameterless default leaves scale and rotation at zero.
 */
using System;
using UnityEngine;

public struct ModGizmoData
{
	public ModGizmoData(Vector3 position)
	{
		this.position = position;
		this.rotation = Quaternion.identity;
		this.scale = Vector3.one;
		this.mesh = null;
		this.material = null;
		this.refresh = true;
		this.onHover = null;
		this.onSelect = null;
		this.matProps = null;
		this.isSelectable = false;
	}

	public void SetTRS(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		this.position = position;
		this.rotation = rotation;
		this.scale = scale;
	}

	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;
	public Mesh mesh;
	public Material material;
	public bool refresh;
	public MaterialPropertyBlock matProps;
	public Action onHover;
	public Action onSelect;
	public bool isSelectable;
}
