// Stand-in for DOTween's DOTween class (the package is not here). The game only imports the namespace DG.Tweening and tweens nothing through it.
namespace DG.Tweening
{
    public static partial class DOTween
    {
    }
}
