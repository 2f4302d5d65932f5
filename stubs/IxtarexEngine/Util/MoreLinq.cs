// Stand-in for the engine's sequence helpers (Ixtarex.Util.MoreLinq): the position of the first element that matches, or -1.
using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public static class MoreLinq
	{
		/// <summary>Runs of equal items: each item with how many times it repeats in a row.</summary>
		public static IEnumerable<Tuple<T, int>> RunLengthEncode<T>(this IEnumerable<T> items)
		{
			bool any = false; T last = default(T); int count = 0;
			foreach (var item in items)
			{
				if (any && EqualityComparer<T>.Default.Equals(item, last)) { count++; continue; }
				if (any) yield return Tuple.Create(last, count);
				any = true; last = item; count = 1;
			}
			if (any) yield return Tuple.Create(last, count);
		}

		/// <summary>Calls action on each element, in order.</summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (T item in source)
				action(item);
		}

		public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			int index = 0;
			foreach (T item in source)
			{
				if (predicate(item))
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>The position of the first element equal to the item, or -1.</summary>
		public static int IndexOf<T>(this IEnumerable<T> source, T item)
			=> FindIndex(source, x => EqualityComparer<T>.Default.Equals(x, item));

		/// <summary>Puts the list in a random order, in place (Fisher-Yates).</summary>
		public static void Shuffle<T>(this IList<T> list, Random random)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}
	}
}
