// Stand-in for the engine's Ixtarex.Collections indexed list: a list that tells its listeners of each item added or
// removed, with the item's index.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Collections
{
	public class IndexedListItemArgs<T> : EventArgs
	{
		public IndexedListItemArgs(T item, int index) { Item = item; Index = index; }
		public T Item { get; }
		public int Index { get; }
	}

	public delegate void IndexedListItemDelegate<T>(IndexedListItemArgs<T> args);

	public class IndexedList<T> : IEnumerable<T>
	{
		readonly List<T> items = new List<T>();

		public event IndexedListItemDelegate<T> ItemAdded;
		public event IndexedListItemDelegate<T> ItemRemoved;

		public int Count => items.Count;
		public T this[int index] => items[index];

		public void Add(T item)
		{
			items.Add(item);
			ItemAdded?.Invoke(new IndexedListItemArgs<T>(item, items.Count - 1));
		}

		public bool Remove(T item)
		{
			int index = items.IndexOf(item);
			if (index < 0) return false;
			items.RemoveAt(index);
			ItemRemoved?.Invoke(new IndexedListItemArgs<T>(item, index));
			return true;
		}

		public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
