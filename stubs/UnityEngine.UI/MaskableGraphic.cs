// Stand-in for UnityEngine.UI's MaskableGraphic (the engine is not here).
namespace UnityEngine.UI
{
    public abstract partial class MaskableGraphic : Graphic
    {
    }
}
