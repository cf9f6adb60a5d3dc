/*
 * Holds a private helper that returns a fixed safe-area scale of 1.
 */
using UnityEngine;

public class UISafeAreaScaler : MonoBehaviour
{
    private float GetSafeAreaScale()
    {
        return 1;
    }
}
