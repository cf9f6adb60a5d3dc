// Stand-in for QuickEngine's extension methods (the package is not here). The game imports QuickEngine.Extensions
// but calls nothing from it.
namespace QuickEngine.Extensions
{
    public static partial class StringExtensions
    {
    }
}
