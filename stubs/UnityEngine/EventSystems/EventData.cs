// Stand-in for UnityEngine.EventSystems.BaseEventData / PointerEventData (Unity UI): event data handed to UI handlers.
namespace UnityEngine.EventSystems
{
    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }
    }
}
