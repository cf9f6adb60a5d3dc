// Stand-in for the Addressables package's AsyncOperationStatus (the package is not here).
namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None = 0,
        Succeeded = 1,
        Failed = 2
    }
}
