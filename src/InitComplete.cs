/*
 * On Start, notifies the surviving Init loader that the main menu loaded.
 */
using UnityEngine;

public class InitComplete : MonoBehaviour
{
	private void Start()
	{
		if (Init.Instance != null)
		{
			Init.Instance.OnMainMenuLoadComplete();
		}
	}
}
