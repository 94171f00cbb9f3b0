// Stand-in for UnityEngine.UI (Unity UI): HorizontalOrVerticalLayoutGroup, the spacing between laid-out children.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
}
