/*
 * Each frame, pressing F1 toggles the debug text through DebugUtility.ToggleDebugText.
 */
using UnityEngine;

public class DebugBehaviour : MonoBehaviour {
	void Start() {

	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.F1)) {
			DebugUtility.ToggleDebugText();
		}
	}

	void OnWillRenderObject() {
	}

	void OnRenderObject() {
	}
}
