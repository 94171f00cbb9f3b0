// Stand-in for TextMesh Pro: TMP_InputField, used by the game only as a Selectable type.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
    }
}
