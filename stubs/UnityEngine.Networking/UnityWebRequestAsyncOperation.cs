// Stand-in for UnityEngine.Networking's UnityWebRequestAsyncOperation (the engine is not here).
namespace UnityEngine.Networking
{
    /// <summary>The operation of a sent web request.</summary>
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_WebRequest;

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            m_WebRequest = webRequest;
        }

        public UnityWebRequest webRequest
        {
            get { return m_WebRequest; }
        }
    }
}
