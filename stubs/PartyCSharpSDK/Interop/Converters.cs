// Stand-in for the PlayFab Party library's Converters, helpers between managed values and native layouts.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PartyCSharpSDK.Interop
{
    public static partial class Converters
    {
        /// <summary>Reads count native structs from ptr and builds one managed object from each.</summary>
        public static T[] PtrToClassArray<T, U>(IntPtr ptr, uint count, Func<U, T> ctor) where U : struct
        {
            if (ptr == IntPtr.Zero || count == 0)
                return new T[0];

            int size = Marshal.SizeOf<U>();
            T[] result = new T[count];
            for (int i = 0; i < count; i++)
                result[i] = ctor(Marshal.PtrToStructure<U>(ptr + i * size));
            return result;
        }

        /// <summary>
        /// Converts each element to its native struct and lays them out in one unmanaged block owned by
        /// disposableCollection. A null or empty array gives a null pointer and a count of 0.
        /// </summary>
        public static IntPtr ClassArrayToPtr<T, U>(T[] array, Func<T, DisposableCollection, U> ctor, DisposableCollection disposableCollection, out SizeT count) where U : struct
        {
            if (array == null || array.Length == 0)
            {
                count = new SizeT(0);
                return IntPtr.Zero;
            }

            int size = Marshal.SizeOf<U>();
            IntPtr block = disposableCollection.Add(new DisposableBuffer(size * array.Length)).IntPtr;
            for (int i = 0; i < array.Length; i++)
                Marshal.StructureToPtr(ctor(array[i], disposableCollection), block + i * size, false);

            count = new SizeT((uint)array.Length);
            return block;
        }

        /// <summary>Reads UTF-8 bytes up to the first null or maxLength bytes, whichever comes first.</summary>
        public static unsafe string BytePointerToString(byte* ptr, int maxLength)
        {
            int length = 0;
            while (length < maxLength && ptr[length] != 0)
                length++;
            return Encoding.UTF8.GetString(ptr, length);
        }

        /// <summary>
        /// Writes value as UTF-8 into a fixed buffer of size bytes, cut short so that a null
        /// terminator always fits; the rest of the buffer is zeroed.
        /// </summary>
        public static unsafe void StringToNullTerminatedUTF8FixedPointer(string value, byte* ptr, int size)
        {
            for (int i = 0; i < size; i++)
                ptr[i] = 0;

            if (string.IsNullOrEmpty(value) || size <= 1)
                return;

            byte[] bytes = Encoding.UTF8.GetBytes(value);
            int length = Math.Min(bytes.Length, size - 1);
            for (int i = 0; i < length; i++)
                ptr[i] = bytes[i];
        }
    }
}
