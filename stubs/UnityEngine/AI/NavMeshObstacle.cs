// Stand-in for UnityEngine.AI.NavMeshObstacle (Unity engine): its box and carving switch, kept (there is no mesh to
// carve). Serialized as m_Center, m_Size, m_Carve.
namespace UnityEngine.AI
{
    public sealed partial class NavMeshObstacle : Behaviour
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] bool m_Carve;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public bool carving { get { return m_Carve; } set { m_Carve = value; } }
    }
}
