/*
 * Emits particle bursts at a point from a list of particle systems. Each system has its own
 * cooldown, so repeated calls skip a system until its next allowed time has passed.
 * WeaponEmitterTarget holds the system, its cooldown and that next time.
 */
using UnityEngine;

[System.Serializable]
public class WeaponEmitterTarget
{
    public ParticleSystem system;
    private float m_nextEmitTime;
	public float NextEmitTime 
    {
        get
        {
			return m_nextEmitTime;
        }
        set
        {
			m_nextEmitTime = value;
        }
    }
    public float emitCooldown = 1.0f;
}

public class FX_WeaponParticleEmitter : MonoBehaviour
{
	[SerializeField] private WeaponEmitterTarget[] m_targets = new WeaponEmitterTarget[0];

	public void Emit(int count, Vector3 position, Color color)
	{
		for(int i = 0; i < m_targets.Length; ++i)
        {
            if(m_targets[i] == null)
            {
                continue;
            }
            // With emitCooldown 1.0 and an emit at time 5.0, every call to this system is skipped
            // until Time.time reaches 6.0.
            if(Time.time < m_targets[i].NextEmitTime)
            {
                continue;
            }

			var target = m_targets[i];
			var ps = target.system;
            var psEmit = new ParticleSystem.EmitParams();
			psEmit.position = position;
			// The burst speed comes from the start-speed curve at time 0. The direction is random,
			// so particles scatter outward from the point.
			psEmit.velocity = ps.main.startSpeed.Evaluate(0.0f) * Random.onUnitSphere;
			psEmit.startColor = color;
			ps.Emit(psEmit, count);

			target.NextEmitTime = Time.time + target.emitCooldown;
        }
	}
}
