// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): `current` is the most recently enabled one; the
// selected object is kept; whether a pointer is over UI is what the input driver said (Input.SetPointerOverUI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        [NonSerialized] GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            m_CurrentSelected = selected;
        }

        // The mouse pointer (-1).
        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return Input.IsPointerOverUI(pointerId);
        }

        protected virtual void OnEnable()
        {
            s_Enabled.Remove(this);
            s_Enabled.Add(this);
        }

        protected virtual void OnDisable()
        {
            s_Enabled.Remove(this);
        }
    }
}
