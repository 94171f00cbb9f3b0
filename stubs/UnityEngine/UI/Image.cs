// Stand-in for UnityEngine.UI (Unity UI): Image, a sprite and fill amount (data only).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }
}
