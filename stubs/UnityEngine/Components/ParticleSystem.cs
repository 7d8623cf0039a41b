// Stand-in for Unity's ParticleSystem: no particles. It keeps whether it is playing, paused or stopped,
// its time (advanced by Simulate), and the emission switch; the withChildren calls reach the particle
// systems under it as Unity's do.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get { return m_ParticleSystem.m_EmissionEnabled; }
                set { m_ParticleSystem.m_EmissionEnabled = value; }
            }
        }

        [SerializeField]
        private bool m_PlayOnAwake = true;
        [SerializeField]
        private bool m_Loop = true;
        [SerializeField]
        private float m_Duration = 5f;
        [SerializeField]
        private bool m_EmissionEnabled = true;

        [System.NonSerialized]
        private bool m_Playing;
        [System.NonSerialized]
        private bool m_Paused;
        [System.NonSerialized]
        private bool m_Started;
        [System.NonSerialized]
        private float m_Time;

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float duration
        {
            get { return m_Duration; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // a system set to play on awake counts as playing until something stops it
        private void EnsureStarted()
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Playing = m_PlayOnAwake;
            }
        }

        public bool isPlaying
        {
            get { EnsureStarted(); return m_Playing && !m_Paused; }
        }

        public bool isPaused
        {
            get { EnsureStarted(); return m_Paused; }
        }

        public bool isStopped
        {
            get { EnsureStarted(); return !m_Playing && !m_Paused; }
        }

        public float time
        {
            // Time does not move while the system plays, unlike Unity, which advances it with
            // playback; here only Simulate, Stop and this setter change it.
            get { return m_Time; }
            set { m_Time = value; }
        }

        public int particleCount
        {
            // Always 0 in this stub, unlike Unity, which reports the number of live particles.
            get { return 0; }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Started = true;
                ps.m_Playing = true;
                ps.m_Paused = false;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Started = true;
                ps.m_Playing = false;
                ps.m_Paused = false;
                ps.m_Time = 0f;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Started = true;
                ps.m_Paused = true;
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
        }

        public bool IsAlive()
        {
            return isPlaying;
        }

        public bool IsAlive(bool withChildren)
        {
            // withChildren is ignored and no particles are counted; unlike Unity, only this
            // system's own playing state decides the result.
            return isPlaying;
        }

        public void Simulate(float t)
        {
            Simulate(t, true, true);
        }

        public void Simulate(float t, bool withChildren)
        {
            Simulate(t, withChildren, true);
        }

        /// <summary>Steps the time by t (from 0 when restart) and leaves the system paused, as Unity does.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Started = true;
                ps.m_Time = restart ? t : ps.m_Time + t;
                ps.m_Playing = true;
                ps.m_Paused = true;
            }
        }
    }
}
