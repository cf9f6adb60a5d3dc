/*
 * Keeps this object at a fixed offset in the target's local space, recorded by TargetReset.
 */
using System.Collections;
using UnityEngine;

public class StayRelative : MonoBehaviour
{
    public Transform target;

    /// <summary>
    /// Stored in target space, so the target's rotation and scale also affect the resulting world
    /// position.
    /// </summary>
    private Vector3 relativeOffset;

    private Vector3 lastPosition = Vector3.zero;

    private void Start()
    {
        TargetReset();
    }

    private void Update()
    {
        // Repositions only when the target's position changes, so rotation or scale changes alone
        // wait for the next move. lastPosition starts at zero, so a target at the origin is not
        // followed on the first frame.
        if (lastPosition != target.position)
        {
            base.transform.position = target.TransformPoint(relativeOffset);
            lastPosition = target.position;
        }
    }

    public void TargetReset()
    {
        relativeOffset = target.InverseTransformPoint(base.transform.position);
    }

    /// <summary>
    /// Re-records the offset 2.1 seconds after being started as a coroutine.
    /// </summary>
    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(2.1f);
        relativeOffset = target.InverseTransformPoint(base.transform.position);
    }
}
