// Stand-in for UnityEngine.UI (Unity UI): Text, the legacy text label (data only).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
