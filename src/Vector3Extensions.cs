/*
 * Vector helpers for capped movement and for distance measured on the horizontal XZ plane.
 */
using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// Steps at most maxDelta toward the target and snaps to it once within range. From the origin
    /// to (3,4,0) with maxDelta 2, the length 5 exceeds 2, giving (1.2,1.6,0).
    /// </summary>
    public static Vector3 ZPMoveTowards(this Vector3 from, Vector3 to, float maxDelta)
    {
        // Equals compares components exactly, so near-equal vectors still go through the distance
        // check.
        if (!from.Equals(to))
        {
            Vector3 offset = to - from;
            if (offset.sqrMagnitude < maxDelta * maxDelta)
            {
                return to;
            }
            return from + offset.normalized * maxDelta;
        }
        return from;
    }

    /// <summary>
    /// Drops y so that distances ignore height.
    /// </summary>
    public static Vector3 Flattened(this Vector3 vector)
    {
        return new Vector3(vector.x, 0f, vector.z);
    }

    public static float DistanceFlat(this Vector3 origin, Vector3 destination)
    {
        return Vector3.Distance(origin.Flattened(), destination.Flattened());
    }
}
