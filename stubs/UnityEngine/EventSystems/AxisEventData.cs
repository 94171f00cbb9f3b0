// Stand-in for UnityEngine.EventSystems (Unity UI): AxisEventData, the payload of a navigation move.
namespace UnityEngine.EventSystems
{
    public class AxisEventData : BaseEventData
    {
        public MoveDirection moveDir;

        public AxisEventData(EventSystem p_eventSystem) : base(p_eventSystem) {}
    }
}
