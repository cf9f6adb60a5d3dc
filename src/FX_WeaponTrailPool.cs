/*
 * Keeps a fixed set of trail instances, one per shot in the weapon's scan info, all created
 * inactive by Setup. AddTrail reuses a trail that is not in use or, when every trail is busy, the
 * one with the least remaining life. UpdateTrail addresses trails by index and sets up an idle
 * trail again before moving it. OnDestroy removes the instantiated objects.
 */
using System.Collections.Generic;

using UnityEngine;

public class FX_WeaponTrailPool : MonoBehaviour
{
    private List<FX_WeaponTrail> m_trails = new List<FX_WeaponTrail>();


    [SerializeField]
    private GameObject m_trailPfb;

    private ModWeaponInfo m_weaponInfo;
    private Material m_material;

    public void Setup(ModWeaponInfo info, Material mat)
    {
        m_weaponInfo = info;
        m_material = mat;

        int shotCount = info.scanInfo.shotCount;
        // A shot count of zero or less creates no trails, and calling Setup again appends another
        // set.
        for (int i = 0; i < shotCount; i++)
        {
            GameObject go = Instantiate(m_trailPfb);
            go.SetActive(false);
            FX_WeaponTrail trail = go.GetComponent<FX_WeaponTrail>();
            m_trails.Add(trail);
        }
    }
    public FX_WeaponTrail AddTrail(Vector3 start, Vector3 end, float lifeTime)
    {
        FX_WeaponTrail trail = GetFreeTrail();
        trail.Setup(m_weaponInfo, m_material, start, end);
        return trail;
    }
    public void UpdateTrail(int index, Vector3 start, Vector3 end)
    {
        // Out-of-range indices are ignored, e.g. index 3 when three trails exist.
        if (index >= m_trails.Count || index < 0)
        {
            return;
        }
        FX_WeaponTrail trail = m_trails[index];
        if (!trail.InUse)
        {
            // An expired trail gets the weapon's widths and colours again and is reactivated
            // before being moved.
            trail.Setup(m_weaponInfo, m_material, start, end);
        }
        trail.UpdateTrail(start, end);
    }

    private FX_WeaponTrail GetFreeTrail()
    {
        FX_WeaponTrail trail = null;
        // Starting at infinity guarantees the first busy trail is recorded.
        float remainingLife = Mathf.Infinity;
        for(int i = 0; i < m_trails.Count; i++)
        {
            // Return if free
            if (!m_trails[i].InUse)
            {
                return m_trails[i];
            }

            // Record the trail with the least remaining life
            if (m_trails[i].RemainingLife < remainingLife)
            {
                trail = m_trails[i];
                remainingLife = m_trails[i].RemainingLife;
            }
        }
        // Return the trail with the least remaining life if there are no free ones
        return trail;
    }

    private void OnDestroy()
    {
        foreach (FX_WeaponTrail trail in m_trails)
        {
            // Only destroy trails that still exist
            if (trail != null && (trail.gameObject != null))
            {
                Destroy(trail.gameObject);
            }
        }
    }
}
