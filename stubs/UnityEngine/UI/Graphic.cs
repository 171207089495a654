// Stand-in for UnityEngine.UI.Graphic / MaskableGraphic (Unity UI): a UI element's colour and RectTransform; nothing is drawn.
// Serialized as Unity names it: m_Color.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }
}
