/*
 * Holds two inspector-assigned lobby slot buttons; its Start method runs no code.
 */
using UnityEngine;

public class DisableNameWindowOnXbox : MonoBehaviour
{
	[SerializeField]
	private LobbySlotButton m_goCustomizeButton;

	[SerializeField]
	private LobbySlotButton m_appearanceBackButton;

	private void Start()
	{
	}
}
