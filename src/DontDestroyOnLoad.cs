/*
 * Keeps this component's GameObject alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    public void Awake()
    {
        Object.DontDestroyOnLoad(base.gameObject);
    }
}
