// Stand-in for UnityEngine's ParticleSystem (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// A particle system. Nothing is simulated or drawn: the modules keep the values they are
    /// given, Play and Stop switch isPlaying (on the child systems too, as the engine does), and
    /// emitting makes no particles.
    /// </summary>
    public partial class ParticleSystem : Component
    {
        [SerializeField] private bool m_AutoRandomSeed = true;
        [SerializeField] private uint m_RandomSeed;
        private bool m_Started;
        private bool m_Playing;

        public bool useAutoRandomSeed
        {
            get { return m_AutoRandomSeed; }
            set { m_AutoRandomSeed = value; }
        }

        public uint randomSeed
        {
            get { return m_RandomSeed; }
            set { m_RandomSeed = value; }
        }

        /// <summary>
        /// Until Play or Stop is first called, a system plays if its main module says to play on
        /// awake.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Started ? m_Playing : m_Main.playOnAwake; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Started = true;
                system.m_Playing = true;
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Started = true;
                system.m_Playing = false;
            }
        }

        /// <summary>With no particles ever alive, a system is alive while it plays.</summary>
        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        public void Emit(int count)
        {
        }

        public void Emit(EmitParams emitParams, int count)
        {
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null)
            {
                return new ParticleSystem[] { this };
            }
            return GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
