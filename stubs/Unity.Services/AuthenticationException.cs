// Stand-in for Unity.Services.Authentication.AuthenticationException (Unity's online services are not here).
using System;
using Unity.Services.Core;

namespace Unity.Services.Authentication
{
    public partial class AuthenticationException : RequestFailedException
    {
        public AuthenticationException(int errorCode, string message, Exception innerException = null)
            : base(errorCode, message, innerException)
        {
        }
    }
}
