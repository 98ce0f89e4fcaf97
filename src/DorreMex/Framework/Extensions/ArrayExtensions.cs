/*
 * Fills every slot of an array with one value in place, so reference types share one instance.
 */
namespace DorreMex.Framework.Extensions 
{
    public static class ArrayExtensions
    {
        public static void Populate<T>(this T[] arr, T value) {
            for (int i = 0, count = arr.Length; i < count; i++) {
                arr[i] = value;
            }
        }
    }
}
