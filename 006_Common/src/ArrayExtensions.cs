/*
 * Builds and returns a new array holding the input's elements followed by one extra item, leaving
 * the input array untouched.
 */
using System.Linq;

public static class ArrayExtensions {
    public static T[] Append<T>(this T[] array, T target) {
        return array.Concat(target.Yield()).ToArray();
    }
}
