using UnityEngine;

/// <summary>
/// Marks an object whose shape hides (clips) the part of a target object that lies on its far
/// side, as a portal hides a player coming through it. The target is drawn clipped while this
/// component exists.
/// </summary>
public class ClipShapeSource : MonoBehaviour
{
    /// <summary>The object that is clipped.</summary>
    public GameObject target;
    /// <summary>The side of the shape on which the target is hidden.</summary>
    public Vector3 clipDirection = Vector3.down;
}
