/*
 * Drives a band visual: hidden on Awake, shown by Show, and recolored by swapping in a material
 * from m_colorMats.
 */
using UnityEngine;

public class RiskyRubberbandsBand : MonoBehaviour
{
	[SerializeField]
	private Material[] m_colorMats;

	[SerializeField]
	private MeshRenderer m_renderer;

	[SerializeField]
	private Transform m_bandTransform;

	private Vector3 m_originalAddedSize;

	private void Awake()
	{
		m_bandTransform.gameObject.SetActive(value: false);
	}

	public void Show()
	{
		m_bandTransform.gameObject.SetActive(value: true);
	}

	public void SetColor(int colorIndex)
	{
		// colorIndex must be a valid index into m_colorMats.
		m_renderer.sharedMaterial = m_colorMats[colorIndex];
	}

	public void SetScale(short score)
	{
	}
}
