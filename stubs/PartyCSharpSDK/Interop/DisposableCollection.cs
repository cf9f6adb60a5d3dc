// Stand-in for the PlayFab Party library's DisposableCollection: owns unmanaged allocations made
// while a public object is converted to its native layout, and frees them together.
using System;
using System.Collections.Generic;

namespace PartyCSharpSDK.Interop
{
    public partial class DisposableCollection : IDisposable
    {
        private readonly List<IDisposable> m_items = new List<IDisposable>();

        public T Add<T>(T item) where T : IDisposable
        {
            m_items.Add(item);
            return item;
        }

        public void Dispose()
        {
            for (int i = m_items.Count - 1; i >= 0; i--)
                m_items[i].Dispose();
            m_items.Clear();
        }
    }
}
