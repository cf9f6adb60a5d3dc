/*
 * Runs the system initializer once, from this component's Unity Start callback.
 */
using UnityEngine;

public class Startup : MonoBehaviour
{
    private void Start()
    {
        WELLAVIO.ZPSystem.Initialize();
    }
}
