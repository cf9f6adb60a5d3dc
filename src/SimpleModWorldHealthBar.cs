/*
 * Shows health on a world-space bar through a per-instance material copy made in Setup, to which
 * SetHealth later writes the value.
 */
using UnityEngine;

public class SimpleModWorldHealthBar : MonoBehaviour
{

	public WorldHealthBarAlignment Alignment
	{
		get
		{
			return this.m_alignment;
		}
		set
		{
			this.m_alignment = value;
		}
	}

	public void Setup(bool occludedByTerrain)
	{
		// Copy the shared material so edits touch only this bar.
		this.m_healthBarMaterial = (this.m_healthBarRenderer.sharedMaterial = new Material(this.m_healthBarRenderer.sharedMaterial));
		this.m_healthBarMaterial.SetFloat("_ZTest", (float)(occludedByTerrain ? 4 : 8));
	}

	public void SetHealth(float health)
	{
		// Calls made before Setup are ignored.
		if (this.m_healthBarMaterial != null)
		{
			this.m_healthBarMaterial.SetFloat("_Health", health);
		}
	}

	[SerializeField]
	private MeshRenderer m_healthBarRenderer;

	private WorldHealthBarAlignment m_alignment;

	private Material m_healthBarMaterial;
}
