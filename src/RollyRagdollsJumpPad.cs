/*
 * A component holding one public strength vector and no behaviour.
 */
using UnityEngine;

public class RollyRagdollsJumpPad : MonoBehaviour
{
    public Vector3 strength;
}
