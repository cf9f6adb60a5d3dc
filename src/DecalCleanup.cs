/*
 * Asks the decal system to clean up this object's camera when the object is destroyed.
 */
using UnityEngine;
using LlockhamIndustries.Decals;

public class DecalCleanup : MonoBehaviour
{
    public void OnDestroy()
    {
        DynamicDecals.System.CleanCamera(gameObject.GetComponent<Camera>());
    }
}
