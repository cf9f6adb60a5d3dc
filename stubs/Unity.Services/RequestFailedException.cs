// Stand-in for Unity.Services.Core.RequestFailedException (Unity's online services are not here).
using System;

namespace Unity.Services.Core
{
    public partial class RequestFailedException : Exception
    {
        public int ErrorCode { get; }

        public RequestFailedException(int errorCode, string message, Exception innerException = null)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
