// Stand-in for UnityEngine.AudioSource and AudioClip.length (Unity engine): no sound; a source plays from Play()
// until Stop() or until its clip's length has passed in real time (always while looping). It counts as playing
// in the frame Play() was called, so a blank clip (length 0) stops on the next frame.
// Serialized as m_Clip, m_Volume, m_Loop.
namespace UnityEngine
{
    public partial class AudioClip
    {
        internal float m_Length;

        // Seconds.
        public float length { get { return m_Length; } }
    }

    public partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartTime;
        [NonSerialized] int m_StartFrame;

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

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (m_Loop || Time.frameCount == m_StartFrame) return true;
                float length = m_Clip != null ? m_Clip.length : 0f;
                return Time.unscaledTime - m_StartTime < length;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled || m_Clip == null) return;
            m_Playing = true;
            m_StartTime = Time.unscaledTime;
            m_StartFrame = Time.frameCount;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
