// Stand-in for TextMesh Pro: TMP_Text, the base of TMP text labels (data only).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
