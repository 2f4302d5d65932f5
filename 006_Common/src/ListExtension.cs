/*
 * Inserts an item into a list that is already sorted, keeping the order by a selected key.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public static class ListExtension {
    public static void InsertOrderedBy<TSource, TKey>(this IList<TSource> source, TSource item, Func<TSource, TKey> keySelector) where TKey : IComparable<TKey> {
        // Inserts before the first element whose key is strictly greater, so equal keys land after
        // existing ones. For keys [1,3,3,5], inserting 3 goes to index 3. An empty list, or no
        // larger key, appends.
        var indexedItm = source.Select((Value, Index) => new { Value, Index }).FirstOrDefault(x => keySelector(x.Value).CompareTo(keySelector(item)) > 0);
        if (indexedItm == null) {
            source.Add(item);
        }
        else {
            source.Insert(indexedItm.Index, item);
        }

    }

    public static void InsertOrderedByDescending<TSource, TKey>(this IList<TSource> source, TSource item, Func<TSource, TKey> keySelector) where TKey : IComparable<TKey> {
        // The mirror case: inserts before the first strictly smaller key, keeping descending order
        // with equal keys placed after existing ones.
        var indexedItm = source.Select((Value, Index) => new { Value, Index }).FirstOrDefault(x => keySelector(x.Value).CompareTo(keySelector(item)) < 0);
        if (indexedItm == null) {
            source.Add(item);
        } else {
            source.Insert(indexedItm.Index, item);
        }
    }
}
