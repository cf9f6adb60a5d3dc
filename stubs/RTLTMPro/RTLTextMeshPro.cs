// Stand-in for RTLTMPro's RTLTextMeshPro (the package is not here). A TextMeshProUGUI that keeps its text as given; no right-to-left shaping.
using TMPro;

namespace RTLTMPro
{
    public partial class RTLTextMeshPro : TextMeshProUGUI
    {
    }
}
