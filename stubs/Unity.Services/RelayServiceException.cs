// Stand-in for Unity.Services.Relay.RelayServiceException (Unity's online services are not here).
using System;
using Unity.Services.Core;

namespace Unity.Services.Relay
{
    public partial class RelayServiceException : RequestFailedException
    {
        public RelayServiceException(int errorCode, string message, Exception innerException = null)
            : base(errorCode, message, innerException)
        {
        }
    }
}
