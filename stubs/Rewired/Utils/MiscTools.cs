// Stand-in for Rewired.Utils' MiscTools (the package is not here). The game imports Rewired.Utils but uses nothing from it.
namespace Rewired.Utils
{
    public static partial class MiscTools
    {
    }
}
