using UnityEngine;

/// <summary>
/// Start is empty, so adding this component changes nothing.
/// </summary>
public class PlatformModifyInputModule : MonoBehaviour {
    // Start is called before the first frame update
    void Start () {
    }
}
