// Stand-in for UnityEngine.Canvas (Unity UI): camera and sorting settings, kept. Serialized as m_OverrideSorting,
// m_SortingOrder; worldCamera is set at run time (the game assigns Camera.main).
namespace UnityEngine
{
    public sealed partial class Canvas : Behaviour
    {
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;
        Camera m_WorldCamera;

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
