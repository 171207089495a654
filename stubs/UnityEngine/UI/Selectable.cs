// Stand-in for UnityEngine.UI.Selectable / ColorBlock (Unity UI): interactable flag and tint colours.
// Serialized as m_Interactable, m_Colors.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public partial struct ColorBlock
    {
        [SerializeField] Color m_NormalColor;

        public Color normalColor
        {
            get { return m_NormalColor; }
            set { m_NormalColor = value; }
        }
    }

    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        // Unity: interactable, and no parent CanvasGroup turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // This loop checks the CanvasGroup on every ancestor, while Unity stops climbing at a
            // group whose ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }

        protected bool IsActiveAndInteractable()
        {
            return isActiveAndEnabled && IsInteractable();
        }
    }
}
