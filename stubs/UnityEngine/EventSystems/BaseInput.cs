// Stand-in for UnityEngine.EventSystems (Unity UI): BaseInput, the input reads of an input module, from UnityEngine.Input.
namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        public virtual float GetAxisRaw(string p_axisName)
        {
            return Input.GetAxisRaw(p_axisName);
        }

        public virtual bool GetButtonDown(string p_buttonName)
        {
            return Input.GetButtonDown(p_buttonName);
        }

        public virtual bool GetMouseButtonDown(int p_button)
        {
            return Input.GetMouseButtonDown(p_button);
        }
    }
}
