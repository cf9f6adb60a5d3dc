using UnityEngine;

/// <summary>
/// Has no fields or behaviour; adding it to an object does nothing.
/// </summary>
public class EOSManager : MonoBehaviour
{

}
