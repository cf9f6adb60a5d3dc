// Stand-in for UnityEngine.UI's VertexHelper (the engine is not here). No mesh is built.
using System;

namespace UnityEngine.UI
{
    public partial class VertexHelper : IDisposable
    {
        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }
}
