// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state and emission rate, kept; no particles exist.
// Play/Stop/Clear act on the child systems too, as Unity's default (withChildren) does. Serialized as m_EmissionRate.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        [SerializeField] float m_EmissionRate = 10f;
        [NonSerialized] bool m_Playing;

        public float emissionRate
        {
            get { return m_EmissionRate; }
            set { m_EmissionRate = value; }
        }

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_Playing = true;
        }

        public void Stop()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_Playing = false;
        }

        // Removes the emitted particles; there are none headless.
        public void Clear()
        {
        }
    }
}
