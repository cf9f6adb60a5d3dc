// Stand-in for Rewired.UI's IMouseInputSource (the package is not here). The game imports Rewired.UI but uses nothing from it.
namespace Rewired.UI
{
    public interface IMouseInputSource
    {
    }
}
