// Stand-in for the Unity engine: Behaviour (a component that can be enabled and disabled)
using StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        /// <summary>Awake has been called (or is not due: engine behaviours).</summary>
        internal bool m_Awoken;
        /// <summary>OnEnable was called and OnDisable not since.</summary>
        internal bool m_Live;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                World.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Live; } }
    }
}
