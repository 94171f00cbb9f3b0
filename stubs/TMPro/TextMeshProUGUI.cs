// Stand-in for TextMesh Pro: TextMeshProUGUI, the UI text label.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
