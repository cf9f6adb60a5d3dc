// Stand-in for TextMeshPro's TextMeshProUGUI (the package is not here). A UI text that keeps its text and settings.
namespace TMPro
{
    public partial class TextMeshProUGUI : TMP_Text
    {
    }
}
