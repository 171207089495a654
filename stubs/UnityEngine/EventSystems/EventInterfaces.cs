// Stand-in for the UI event handler interfaces of UnityEngine.EventSystems (Unity UI).
namespace UnityEngine.EventSystems
{
    public partial interface IEventSystemHandler
    {
    }

    public partial interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
