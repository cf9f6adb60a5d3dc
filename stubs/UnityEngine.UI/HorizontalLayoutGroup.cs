// Stand-in for UnityEngine.UI's HorizontalLayoutGroup (the engine is not here).
namespace UnityEngine.UI
{
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
