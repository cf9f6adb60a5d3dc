// Stand-in for UnityEngine.Networking's DownloadHandler (the engine is not here).
using System;

namespace UnityEngine.Networking
{
    /// <summary>Receives the body of a web request and turns it into content.</summary>
    public partial class DownloadHandler : IDisposable
    {
        private byte[] m_Data;

        /// <summary>The bytes received.</summary>
        public byte[] data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Takes the received bytes; a handler that makes content from them reports whether it
        /// could, with an error message when it could not.
        /// </summary>
        internal virtual bool ReceiveContent(byte[] bytes, out string error)
        {
            m_Data = bytes;
            error = null;
            return true;
        }

        public virtual void Dispose()
        {
        }
    }
}
