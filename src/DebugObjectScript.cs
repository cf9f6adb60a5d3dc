using UnityEngine;

public class DebugObjectScript : MonoBehaviour {
	public bool wireframe = false;
	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update() {

	}

	/// <summary>
	/// Turns on global wireframe just before this object renders; nothing here turns it back off.
	/// </summary>
	void OnWillRenderObject() {
		if (wireframe) {
			GL.wireframe = true;
		}
	}
}
