// Stand-in for UnityEngine.UI (Unity UI): RawImage, a texture (data only).
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
