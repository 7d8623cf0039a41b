// Stand-in for Unity's AudioSource and AudioListener: no sound is made. A source keeps its settings and
// a play position that runs with the unscaled game clock (times pitch) while playing; a non-looping clip
// stops at its length (placeholder clips have length 0, so they end at once).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private bool m_Mute;
        [SerializeField]
        private bool m_PlayOnAwake = true;

        [System.NonSerialized]
        private bool m_Playing;
        [System.NonSerialized]
        private bool m_Paused;
        [System.NonSerialized]
        private float m_Time;
        [System.NonSerialized]
        private float m_LastSample = float.NaN;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { Advance(); m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { Advance(); m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public float spatialBlend { get; set; }

        public int priority { get; set; }

        public bool ignoreListenerPause { get; set; }

        public bool ignoreListenerVolume { get; set; }

        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set
            {
                Advance();
                m_Time = Mathf.Max(0f, value);
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return m_Playing && !m_Paused;
            }
        }

        private float ClipLength()
        {
            return m_Clip != null ? m_Clip.length : 0f;
        }

        private void Advance()
        {
            float now = Time.unscaledTime;
            if (!float.IsNaN(m_LastSample) && m_Playing && !m_Paused && !AudioListener.pause)
            {
                m_Time += (now - m_LastSample) * m_Pitch;
                float length = ClipLength();
                if (m_Time >= length)
                {
                    if (m_Loop && length > 0f)
                    {
                        m_Time %= length;
                    }
                    else
                    {
                        m_Playing = false;
                        m_Time = 0f;
                    }
                }
            }
            m_LastSample = now;
        }

        public void Play()
        {
            Advance();
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            if (!m_Loop && ClipLength() <= 0f)
            {
                // nothing to hear: a placeholder clip ends where it starts
                m_Playing = false;
            }
        }

        /// <summary>
        /// The delay is ignored and playback starts at once, unlike Unity, which waits the given
        /// delay before the clip begins.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        /// <summary>
        /// The delay in seconds is ignored and this plays at once, unlike Unity, which starts the
        /// clip only after that many seconds.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            Play();
        }

        /// <summary>
        /// Does nothing here: isPlaying, time and clip stay as they were. Unity plays the clip once
        /// over whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            Advance();
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Pause()
        {
            Advance();
            m_Paused = true;
        }

        public void UnPause()
        {
            Advance();
            m_Paused = false;
        }

        /// <summary>
        /// Creates nothing, unlike Unity, which makes a temporary object at the position that plays
        /// the clip and then removes itself.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }

        public static bool pause { get; set; }
    }
}
