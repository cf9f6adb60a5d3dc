/*
 * Holds one trail's endpoints, death time and trail instance.
 */
using UnityEngine;

public class WeaponTrailData
{
    public Vector3 start;
    public Vector3 end;
    public float deathTime;
    public FX_WeaponTrail trail;
}
