// Stand-in for the PlayFab Party library's DisposableBuffer, a block of unmanaged memory freed on Dispose.
using System;
using System.Runtime.InteropServices;

namespace PartyCSharpSDK.Interop
{
    public partial class DisposableBuffer : IDisposable
    {
        private IntPtr m_ptr;

        public DisposableBuffer(int size)
        {
            m_ptr = Marshal.AllocHGlobal(Math.Max(size, 1));
        }

        public IntPtr IntPtr => m_ptr;

        public void Dispose()
        {
            if (m_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_ptr);
                m_ptr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~DisposableBuffer()
        {
            if (m_ptr != IntPtr.Zero)
                Marshal.FreeHGlobal(m_ptr);
        }
    }
}
