/*
 * Holds inspector-assigned staff particle systems and an attach transform.
 */
using UnityEngine;

public class SummoningStaffHelper : MonoBehaviour
{
    public ParticleSystem[] m_summonParticles;

    public Transform m_staffAttachPoint;
}
