// Stand-in for UnityEngine.EventSystems (Unity UI): AbstractEventData, the base of event payloads.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used { get { return m_Used; } }

        public virtual void Use()
        {
            m_Used = true;
        }
    }
}
