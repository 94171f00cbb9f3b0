// Stand-in for UnityEngine.EventSystems (Unity UI): EventTrigger, a list of callbacks per event type on one GameObject.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> {}

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>Invokes every entry of the type, in list order. Entries added meanwhile also run.</summary>
        internal void Execute(EventTriggerType p_id, BaseEventData p_eventData)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                Entry l_entry = triggers[i];
                if (l_entry.eventID == p_id && l_entry.callback != null)
                {
                    l_entry.callback.Invoke(p_eventData);
                }
            }
        }
    }
}
