// Stand-in for the PlayFab Party library's UTF8StringPtr, a pointer to a null-terminated UTF-8 string.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PartyCSharpSDK.Interop
{
    public partial struct UTF8StringPtr
    {
        private readonly IntPtr m_ptr;

        /// <summary>The copy belongs to disposableCollection; a null string gives a null pointer.</summary>
        public UTF8StringPtr(string value, DisposableCollection disposableCollection)
        {
            if (value == null)
            {
                m_ptr = IntPtr.Zero;
                return;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(value);
            DisposableBuffer buffer = disposableCollection.Add(new DisposableBuffer(bytes.Length + 1));
            Marshal.Copy(bytes, 0, buffer.IntPtr, bytes.Length);
            Marshal.WriteByte(buffer.IntPtr, bytes.Length, 0);
            m_ptr = buffer.IntPtr;
        }

        public IntPtr IntPtr => m_ptr;

        public string GetString()
        {
            return m_ptr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(m_ptr);
        }
    }
}
