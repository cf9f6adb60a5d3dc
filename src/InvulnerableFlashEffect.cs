/*
 * Shows a timed invulnerability look on a player's skinned mesh. Setup must run first: it stores
 * the animator, tint and duration, and records the current shared material for restoring later.
 * ActivateInvulnerability starts ShowInvulnerableSkin. That coroutine swaps in a tinted copy of
 * the invulnerable material and turns on an extra flash material layer. After the duration it puts
 * the base material back and makes the flash layer transparent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvulnerableFlashEffect : MonoBehaviour
{
	private Material m_baseSkinMaterial;

	[SerializeField]
	private Material m_invulnMaterial;

	private Material m_invulnMaterialInstance;

	[SerializeField]
	private Material m_flashMaterial;

	private Material m_flashMaterialInstance;

	private float m_invulnerableTime;

	private PlayerAnimation m_playerAnim;

	private Color m_skinColor;

	public void Setup(PlayerAnimation playerAnim, Color skinColor, float invulnerableTime)
	{
		m_playerAnim = playerAnim;
		m_skinColor = skinColor;
		m_invulnerableTime = invulnerableTime;
		m_baseSkinMaterial = m_playerAnim.skinnedRenderer.sharedMaterial;
	}

	private void SetFlashEnabled(bool flash)
	{
		// The flash copy is appended to the renderer's material list only on first use; later
		// calls just recolor it.
		if (m_flashMaterialInstance == null)
		{
			m_flashMaterialInstance = new Material(m_flashMaterial);
			List<Material> list = new List<Material>(m_playerAnim.skinnedRenderer.materials);
			list.Add(m_flashMaterialInstance);
			m_playerAnim.skinnedRenderer.sharedMaterials = list.ToArray();
		}
		// Disabling the flash keeps the layer but sets it to fully transparent black rather than
		// removing it.
		m_flashMaterialInstance.SetColor("_Color", flash ? m_skinColor : new Color(0f, 0f, 0f, 0f));
	}

	public void ActivateInvulnerability()
	{
		StartCoroutine(ShowInvulnerableSkin());
	}

	public IEnumerator ShowInvulnerableSkin()
	{
		if (m_invulnMaterialInstance == null)
		{
			// The copy is made once and reused, so tinting it never changes the shared source
			// asset.
			m_invulnMaterialInstance = new Material(m_invulnMaterial);
		}
		m_playerAnim.skinnedRenderer.sharedMaterial = m_invulnMaterialInstance;
		m_playerAnim.skinnedRenderer.sharedMaterial.color = m_skinColor;
		SetFlashEnabled(true);
		yield return new WaitForSeconds(m_invulnerableTime);
		// The restored material is the one captured in Setup, not whatever was on the renderer
		// when the effect began.
		m_playerAnim.skinnedRenderer.sharedMaterial = m_baseSkinMaterial;
		SetFlashEnabled(false);
		yield return null;
	}
}
