/*
 * Copies the range from start up to, but not including, end of an array into a new array.
 */
namespace Dorvevex.TranslationSpotting.DevUtils
{
    public static class ArrayExtensions
    {
        public static T[] Slice<T>(this T[] source, int start, int end = -1)
        {
            if (end < 0)
            {
                // A negative end counts back from the length: on 5 elements, -1 gives 5 and -2
                // gives 4.
                end = source.Length + end + 1;
            }
            var len = end - start;

            // Return new array.
            var res = new T[len];
            for (var i = 0; i < len; i++)
            {
                res[i] = source[i + start];
            }
            return res;
        }
    }
}
