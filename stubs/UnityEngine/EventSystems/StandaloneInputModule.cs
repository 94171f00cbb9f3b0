// Stand-in for UnityEngine.EventSystems (Unity UI): StandaloneInputModule, keyboard/pad navigation, submit and cancel via its BaseInput.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : PointerInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";
        public string cancelButton = "Cancel";
        public float repeatDelay = 0.5f;
        public float inputActionsPerSecond = 10;

        private MoveDirection m_LastMoveDir = MoveDirection.None;
        private float m_NextMoveTime;

        /// <summary>Selects firstSelectedGameObject when nothing is selected.</summary>
        public override void ActivateModule()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
            }
        }

        /// <summary>
        /// With a selection: a move, then Submit, then Cancel, each to the object selected at that
        /// moment. A new direction moves at once; held, it repeats after repeatDelay, then
        /// inputActionsPerSecond times a second, on unscaled time.
        /// </summary>
        public override void Process()
        {
            // Only keyboard and pad navigation, submit and cancel are handled here; Unity's
            // StandaloneInputModule also turns mouse and touch input into pointer events, and this
            // stub never sends those.
            if (!eventSystem.sendNavigationEvents || eventSystem.currentSelectedGameObject == null)
            {
                m_LastMoveDir = MoveDirection.None;
                return;
            }
            ProcessMove();
            if (eventSystem.currentSelectedGameObject != null && input.GetButtonDown(submitButton))
            {
                EventSystem.Send(eventSystem.currentSelectedGameObject, EventTriggerType.Submit, new BaseEventData(eventSystem));
            }
            if (eventSystem.currentSelectedGameObject != null && input.GetButtonDown(cancelButton))
            {
                EventSystem.Send(eventSystem.currentSelectedGameObject, EventTriggerType.Cancel, new BaseEventData(eventSystem));
            }
        }

        private void ProcessMove()
        {
            float l_x = input.GetAxisRaw(horizontalAxis);
            float l_y = input.GetAxisRaw(verticalAxis);
            MoveDirection l_dir = MoveDirection.None;
            if (Mathf.Abs(l_x) > Mathf.Abs(l_y))
            {
                l_dir = l_x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }
            else if (l_y != 0)
            {
                l_dir = l_y > 0 ? MoveDirection.Up : MoveDirection.Down;
            }

            if (l_dir == MoveDirection.None)
            {
                m_LastMoveDir = MoveDirection.None;
                return;
            }
            if (l_dir != m_LastMoveDir)
            {
                m_LastMoveDir = l_dir;
                m_NextMoveTime = Time.unscaledTime + repeatDelay;
            }
            else if (Time.unscaledTime >= m_NextMoveTime)
            {
                m_NextMoveTime = Time.unscaledTime + 1f / inputActionsPerSecond;
            }
            else
            {
                return;
            }
            AxisEventData l_eventData = new AxisEventData(eventSystem);
            l_eventData.moveDir = l_dir;
            EventSystem.Send(eventSystem.currentSelectedGameObject, EventTriggerType.Move, l_eventData);
        }
    }
}
