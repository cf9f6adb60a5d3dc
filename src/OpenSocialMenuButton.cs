/*
 * Hides the assigned social menu button object on Awake.
 */
using UnityEngine;

public class OpenSocialMenuButton : MonoBehaviour
{
	[SerializeField]
	private GameObject m_button;

	private void Awake()
	{
		m_button.SetActive( false );
	}

	public void OpenSocialMenu()
	{
	}
}
