// Stand-in for the Addressables package's InvalidKeyException (the package is not here).
using System;

namespace UnityEngine.AddressableAssets
{
    public partial class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key) : this(key, typeof(object)) { }

        public InvalidKeyException(object key, Type type)
        {
            Key = key;
            Type = type;
        }

        public object Key { get; private set; }

        public Type Type { get; private set; }

        public override string Message
        {
            get { return "Nothing of type " + (Type != null ? Type.FullName : "(none)") + " is registered under the key " + Key + "."; }
        }
    }
}
