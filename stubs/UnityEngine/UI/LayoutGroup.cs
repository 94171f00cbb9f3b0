// Stand-in for UnityEngine.UI (Unity UI): LayoutGroup, the base of the layout groups.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
