/*
 * One pooled renderable gizmo whose mesh filter, renderer and collider share a single mesh. Draw
 * copies in the transform, mesh, material, property block and callbacks from a ModGizmoData and
 * marks the visual in use. Two in-use flags, for this frame and the last, let ModGizmoDrawer hide
 * only visuals that stopped being drawn.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class ModGizmoVisual : MonoBehaviour
{
	public bool IsInUse
	{
		get
		{
			return this.m_isInUse;
		}
	}

	public void Setup(Transform parent)
	{
		this.gameObject.transform.SetParent(parent, false);
        this.m_meshFilter = this.gameObject.GetOrAddComponent<MeshFilter>();
        this.m_meshRenderer = this.gameObject.GetOrAddComponent<MeshRenderer>();
        this.m_meshCollider = this.gameObject.GetOrAddComponent<MeshCollider>();
		this.m_meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
		// A new visual starts with no mesh and no material.
		this.m_meshCollider.sharedMesh = null;
		this.m_meshRenderer.sharedMaterial = null;
	}

	public bool ShouldBeHidden()
	{
		return this.m_wasInUseLastFrame && !this.m_isInUse;
	}

	public void SetVisible(bool b)
	{
		m_meshRenderer.enabled = b;
		m_meshCollider.enabled = b;
	}

	public void Draw(ModGizmoData data)
	{
		// Clearing each delegate before adding means only this draw's callbacks remain, not ones
		// from earlier owners.
		this.OnHover = null;
		this.OnHover += data.onHover;
		this.OnSelect = null;
		this.OnSelect += data.onSelect;
		this.enabled = true;
		this.m_isInUse = true;
		this.transform.SetPositionAndRotation(data.position, data.rotation);
		this.transform.localScale = data.scale;
		// The mesh is reassigned to the filter and collider only when it changes, so an unchanged
		// mesh is not set on the collider every frame.
		if (this.m_meshFilter.sharedMesh != data.mesh)
		{
			this.m_meshCollider.sharedMesh = (this.m_meshFilter.sharedMesh = data.mesh);
		}
		if (this.m_meshRenderer.sharedMaterial != data.material)
		{
			this.m_meshRenderer.sharedMaterial = data.material;
		}
		// This overrides the enabled state from SetVisible(true). Unselectable gizmos get no
		// collider.
		this.m_meshCollider.enabled = data.isSelectable;
		this.m_meshRenderer.SetPropertyBlock(data.matProps);
	}

	public void SetInUse(bool inUse)
	{
		// The current flag is shifted into the last-frame flag before it is overwritten.
		this.m_wasInUseLastFrame = this.m_isInUse;
		this.m_isInUse = inUse;
	}

	private MeshFilter m_meshFilter;
	private MeshRenderer m_meshRenderer;
	private MeshCollider m_meshCollider;

    public Action OnSelect;

    public Action OnHover;

	private bool m_isInUse;
	private bool m_wasInUseLastFrame;
}
