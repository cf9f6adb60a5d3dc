/*
 * Holds inspector references to a credentials input and status text, and deactivates its own
 * GameObject on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class EOSDebugUI : MonoBehaviour
{
	[SerializeField]
	private InputField m_credentialsInput;

	[SerializeField]
	private Text m_statusText;

	public void Awake()
	{
		gameObject.SetActive(value: false);
	}
}
