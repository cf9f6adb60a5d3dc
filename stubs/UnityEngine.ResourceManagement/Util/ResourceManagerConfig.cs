// Stand-in for the Addressables package's UnityEngine.ResourceManagement.Util namespace (the package is not here);
// the game imports the namespace, and this is its one plain member here.
namespace UnityEngine.ResourceManagement.Util
{
    public static partial class ResourceManagerConfig
    {
        public static bool IsPathRemote(string path)
        {
            return path != null && path.StartsWith("http", System.StringComparison.Ordinal);
        }
    }
}
