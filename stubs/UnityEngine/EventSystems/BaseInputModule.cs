// Stand-in for UnityEngine.EventSystems (Unity UI): BaseInputModule, run each frame by the EventSystem on the same GameObject.
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected BaseInput m_InputOverride;

        private BaseInput m_DefaultInput;
        private EventSystem m_EventSystem;

        /// <summary>The override when set, else a BaseInput added to this GameObject on first use.</summary>
        public BaseInput input
        {
            get
            {
                if (m_InputOverride != null)
                {
                    return m_InputOverride;
                }
                if (m_DefaultInput == null)
                {
                    m_DefaultInput = gameObject.AddComponent<BaseInput>();
                }
                return m_DefaultInput;
            }
        }

        protected EventSystem eventSystem
        {
            get
            {
                if (m_EventSystem == null)
                {
                    m_EventSystem = GetComponent<EventSystem>();
                }
                return m_EventSystem;
            }
        }

        /// <summary>Called by the EventSystem before the first Process after it (re)starts using this module.</summary>
        public virtual void ActivateModule() {}

        public abstract void Process();
    }
}
