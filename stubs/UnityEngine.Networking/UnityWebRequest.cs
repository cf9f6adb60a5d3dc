// Stand-in for UnityEngine.Networking's UnityWebRequest (the engine is not here).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A web request. There is no network here: a request for a local file (a file:// URL or a
    /// rooted path) reads the file, any other request fails with a connection error. A request
    /// completes as soon as it is sent.
    /// </summary>
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        private string m_Url;
        private DownloadHandler m_DownloadHandler;
        private Result m_Result = Result.InProgress;
        private string m_Error;
        private bool m_IsDone;

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            m_Url = url;
            m_DownloadHandler = downloadHandler;
        }

        public string url
        {
            get { return m_Url; }
        }

        public DownloadHandler downloadHandler
        {
            get { return m_DownloadHandler; }
        }

        public Result result
        {
            get { return m_Result; }
        }

        /// <summary>A description of the failure, or null after a success.</summary>
        public string error
        {
            get { return m_Error; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>Carries out the request at once; the returned operation is already done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (!m_IsDone)
            {
                Perform();
            }
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation(this);
            operation.Complete();
            return operation;
        }

        public void Dispose()
        {
            if (m_DownloadHandler != null)
            {
                m_DownloadHandler.Dispose();
            }
        }

        private void Perform()
        {
            m_IsDone = true;
            string path = LocalPath(m_Url);
            if (path == null || !File.Exists(path))
            {
                m_Result = Result.ConnectionError;
                m_Error = "There is no network here, and " + m_Url + " names no local file.";
                return;
            }

            byte[] data;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Result = Result.ConnectionError;
                m_Error = e.Message;
                return;
            }

            string processingError = null;
            if (m_DownloadHandler != null && !m_DownloadHandler.ReceiveContent(data, out processingError))
            {
                m_Result = Result.DataProcessingError;
                m_Error = processingError;
                return;
            }
            m_Result = Result.Success;
            m_Error = null;
        }

        /// <summary>The file a URL names, or null when it names no local file.</summary>
        private static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    return uri.LocalPath;
                }
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            }
            if (Path.IsPathRooted(url))
            {
                return url;
            }
            return null;
        }
    }
}
