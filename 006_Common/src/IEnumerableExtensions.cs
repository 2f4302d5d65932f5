/*
 * Wraps one item as a one-element lazy sequence, which Append concatenates.
 */
using System.Collections.Generic;

public static class IEnumerableExtensions {
    public static IEnumerable<T> Yield<T>(this T item) {
        yield return item;
    }
}
