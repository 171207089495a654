// Stand-in for UnityEngine.UI.LayoutGroup / HorizontalLayoutGroup and UnityEngine.RectOffset (Unity UI): padding and
// spacing are kept (no layout pass runs headless). Serialized as m_Padding, m_Spacing.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public partial class RectOffset
    {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            // Unity's setter also marks the layout for rebuild when padding changes, and the same
            // holds for spacing; these setters only store the value.
            set { m_Padding = value; }
        }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
