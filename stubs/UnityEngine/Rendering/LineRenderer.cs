// Stand-in for UnityEngine.LineRenderer (Unity engine): the line's points and width, kept; nothing is drawn.
// Serialized as m_Positions, m_StartWidth.
namespace UnityEngine
{
    public partial class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] float m_StartWidth = 1f;

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        // Growing keeps the existing points; new ones start at zero.
        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                var p = m_Positions;
                Array.Resize(ref p, Math.Max(0, value));
                m_Positions = p;
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero;
        }
    }
}
