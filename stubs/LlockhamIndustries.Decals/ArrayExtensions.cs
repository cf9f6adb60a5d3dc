// Stand-in for the decal plugin's array extension methods in LlockhamIndustries.ExtensionMethods (the package is not here):
// each returns a new array without the element.
using System;

namespace LlockhamIndustries.ExtensionMethods
{
    public static partial class ArrayExtensions
    {
        // A copy of the array without the element at index.
        public static T[] RemoveAt<T>(this T[] array, int index)
        {
            if (array == null)
                return null;
            if (index < 0 || index >= array.Length)
                throw new IndexOutOfRangeException("Index " + index + " is outside the array of " + array.Length + ".");
            var result = new T[array.Length - 1];
            Array.Copy(array, 0, result, 0, index);
            Array.Copy(array, index + 1, result, index, array.Length - index - 1);
            return result;
        }

        // A copy of the array without the first element equal to item; the array itself when there is none.
        public static T[] Remove<T>(this T[] array, T item)
        {
            if (array == null)
                return null;
            int index = Array.IndexOf(array, item);
            return index < 0 ? array : array.RemoveAt(index);
        }
    }
}
