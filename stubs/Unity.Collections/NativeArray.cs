// Stand-in for Unity.Collections.NativeArray<T>, backed by a managed array (the engine is not here).
using System;

namespace Unity.Collections
{
    public partial struct NativeArray<T> : IDisposable where T : struct
    {
        internal T[] m_Buffer;

        public NativeArray(int length, Allocator allocator)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length), "A NativeArray cannot hold a negative number of elements.");
            m_Buffer = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            m_Buffer = (T[])array.Clone();
        }

        public int Length => m_Buffer?.Length ?? 0;

        public bool IsCreated => m_Buffer != null;

        public T this[int index]
        {
            get => Buffer[index];
            set => Buffer[index] = value;
        }

        private T[] Buffer => m_Buffer ?? throw new ObjectDisposedException("This NativeArray was disposed; its memory is gone.");

        /// <summary>Copies a whole array in; the lengths must match, as in the engine.</summary>
        public void CopyFrom(T[] array)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (array.Length != Buffer.Length)
                throw new ArgumentException("CopyFrom and CopyTo need arrays of the same length.");
            Array.Copy(array, m_Buffer, array.Length);
        }

        /// <summary>Copies the whole NativeArray out; the lengths must match, as in the engine.</summary>
        public void CopyTo(T[] array)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            if (array.Length != Buffer.Length)
                throw new ArgumentException("CopyFrom and CopyTo need arrays of the same length.");
            Array.Copy(m_Buffer, array, array.Length);
        }

        public T[] ToArray()
        {
            return (T[])Buffer.Clone();
        }

        public void Dispose()
        {
            m_Buffer = null;
        }
    }
}
