// Stand-in for the Unity engine's event data and pointer handler interfaces (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class BaseEventData
    { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>Number of clicks in a row, set by the host that sends the event.</summary>
        public int clickCount { get; set; }
    }
}
