// Stand-in for UnityEngine.EventSystems (Unity UI): EventTriggerType, the events this stand-in sends to EventTrigger entries.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        Select,
        Deselect,
        Move,
        Submit,
        Cancel
    }
}
