// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): scrolling velocity (nothing scrolls by itself headless).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ScrollRect : UIBehaviour
    {
        [NonSerialized] Vector2 m_Velocity;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
