// Stand-in for UnityEngine's UnityException (the engine is not here).
using System;

namespace UnityEngine
{
    public partial class UnityException : Exception
    {
        public UnityException() : base("The engine stand-in reported an error.") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
