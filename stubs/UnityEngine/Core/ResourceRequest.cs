// Stand-in for UnityEngine's ResourceRequest (the engine is not here).
namespace UnityEngine
{
    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }
}
