// Stand-in for UnityEngine.EventSystems (Unity UI): BaseEventData, the payload of select/submit/cancel events.
namespace UnityEngine.EventSystems
{
    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem p_eventSystem)
        {
            m_EventSystem = p_eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem.currentSelectedGameObject; }
            set { m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }
}
