// Stand-in for UnityEngine.EventSystems (Unity UI): EventSystem, the current selection and the per-frame run of its input module.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        /// <summary>Enabled systems in enable order; the first one is current.</summary>
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem()
        {
            StandIn.Engine.Resetting += () => s_Systems.Clear();
        }

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        /// <summary>Selected when the input module starts running and nothing is selected.</summary>
        public GameObject firstSelectedGameObject;

        public bool sendNavigationEvents = true;

        private GameObject m_CurrentSelected;
        private BaseInputModule m_CurrentModule;

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject p_selected)
        {
            SetSelectedGameObject(p_selected, new BaseEventData(this));
        }

        /// <summary>
        /// Sends Deselect to the old object, then Select to the new one. Selecting the current object
        /// again sends nothing. Works on a disabled system too.
        /// </summary>
        public void SetSelectedGameObject(GameObject p_selected, BaseEventData p_eventData)
        {
            if (p_selected == m_CurrentSelected)
            {
                return;
            }
            Send(m_CurrentSelected, EventTriggerType.Deselect, p_eventData);
            m_CurrentSelected = p_selected;
            Send(m_CurrentSelected, EventTriggerType.Select, p_eventData);
        }

        protected override void OnEnable()
        {
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            m_CurrentModule = null;
        }

        /// <summary>Only the current system runs; it runs the enabled input module on its GameObject.</summary>
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            BaseInputModule l_module = GetComponent<BaseInputModule>();
            if (l_module == null || !l_module.enabled)
            {
                m_CurrentModule = null;
                return;
            }
            if (l_module != m_CurrentModule)
            {
                m_CurrentModule = l_module;
                l_module.ActivateModule();
            }
            l_module.Process();
        }

        /// <summary>
        /// Delivers an event to an active GameObject: first its enabled Selectable (OnSelect,
        /// OnDeselect, OnMove, Button.OnSubmit), then its enabled EventTrigger entries of that type.
        /// </summary>
        internal static void Send(GameObject p_target, EventTriggerType p_type, BaseEventData p_eventData)
        {
            if (p_target == null || !p_target.activeInHierarchy)
            {
                return;
            }
            Selectable l_selectable = p_target.GetComponent<Selectable>();
            if (l_selectable != null && l_selectable.IsActive())
            {
                switch (p_type)
                {
                    case EventTriggerType.Select:
                        l_selectable.OnSelect(p_eventData);
                        break;
                    case EventTriggerType.Deselect:
                        l_selectable.OnDeselect(p_eventData);
                        break;
                    case EventTriggerType.Move:
                        l_selectable.OnMove((AxisEventData)p_eventData);
                        break;
                    case EventTriggerType.Submit:
                        Button l_button = l_selectable as Button;
                        if (l_button != null)
                        {
                            l_button.OnSubmit(p_eventData);
                        }
                        break;
                }
            }
            EventTrigger l_trigger = p_target.GetComponent<EventTrigger>();
            if (l_trigger != null && l_trigger.enabled)
            {
                l_trigger.Execute(p_type, p_eventData);
            }
        }
    }
}
