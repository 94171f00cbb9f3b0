// Stand-in for UnityEngine.UI (Unity UI): MaskableGraphic, kept as the base of Text, Image, RawImage and TMP text.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
