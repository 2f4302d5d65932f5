using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using System;
using System.Collections;
using System.Collections.Generic;
using static Ixtarex.Engine.Database;

namespace Game
{
    /// <summary>
    /// Typed collection where key is an Id
    /// </summary>
    /// <typeparam name="K">Key</typeparam>
    /// <typeparam name="V">Value</typeparam>
    public class GenericDictCollection<K, V> : TableBase, IEnumerable<V> where V : class, IHasId<K>
	{
		/// <summary>
		/// Get the underlying dictionary.
		/// </summary>
		public Dictionary<K, V> Dict { get { return dict; } }
		private Dictionary<K, V> dict = new Dictionary<K, V>();

		/// <summary>
		/// -2 marks "not yet looked up", distinct from -1, which the table returns when there is no
		/// __type__ column.
		/// </summary>
		private static readonly int UNSET_COLUMN_INDEX = -2;

		internal int TypeColumnIndex { get; set; } = UNSET_COLUMN_INDEX;

		public GenericDictCollection() : base(false) { }

		/// <summary>
		/// Keyed by the element's own id; a later row with the same id replaces the earlier one.
		/// </summary>
		public override void AddElement(object element)
		{
			IHasId<K> id = element as IHasId<K>;
			V t = (element as V);
			dict[id.GetId()] = t;
		}

		/// <summary>
		/// Get the exact type of the object based on typeName.
		/// </summary>
		/// <param name="typeName">
		/// Looked up first in the Game namespace, then as given.
		/// Abstract types are rejected.
		/// </param>
		public override Type GetElementType(string typeName)
		{
			Type type = null;
			if (typeName != null)
			{
				// The Game namespace is tried first, so a short name like "Foo" resolves to
				// Game.Foo.
				type = Type.GetType("Game." + typeName);
				if (type == null)
				{
					type = Type.GetType(typeName);
				}
				if (type == null) return null;
			}
			else
			{
				return typeof(V); // default to T
			}

			if (type.IsAbstract)
			{
				return null;
			}
			return type;
		}

		public override int GetElementTypeColumnIndex(Table table)
		{
			if (TypeColumnIndex == UNSET_COLUMN_INDEX)
			{
				TypeColumnIndex = table.GetFieldIndex("__type__");
			}
			return TypeColumnIndex;
		}

		public override void Clear()
		{
			dict.Clear();
		}

		/// <summary>
		/// Both the non-generic and the generic enumerator yield values only.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return dict.Values.GetEnumerator();
		}

		System.Collections.Generic.IEnumerator<V> IEnumerable<V>.GetEnumerator()
		{
			return dict.Values.GetEnumerator();
		}

		public bool ContainsKey(K key)
		{
			return dict.ContainsKey(key);
		}

		/// <summary>
		/// Get a list of keys
		/// </summary>
		/// <returns>The keys.</returns>
		public List<K> Keys()
		{
			return new List<K>(dict.Keys);
		}

		public V this[K key]
		{
			get => dict[key];
			set => dict[key] = value;
		}
	}

	/// <summary>
	/// Generic collection where index is element's order in the collection.
	/// </summary>
	/// <typeparam name="T">Collection type.</typeparam>
	public class GenericListCollection<T> : TableBase, IEnumerable<T> where T : class
	{
		/// <summary>
		/// Count reflects every added row, including nulls from elements that were not a T.
		/// </summary>
		public int Count => infos.Count;

		private static readonly int UNSET_COLUMN_INDEX = -2;

		internal int TypeColumnIndex { get; set; } = UNSET_COLUMN_INDEX;

		private List<T> infos = new List<T>();

		public GenericListCollection() : base(false) { }

		public override void AddElement(object element)
		{
			T t = element as T;
			infos.Add(t);
		}

		/// <summary>
		/// Get the exact type of the object based on typeName.
		/// </summary>
		/// <param name="typeName">
		/// Looked up first in the Game namespace, then as given.
		/// Abstract types are rejected.
		/// </param>
		public override Type GetElementType(string typeName)
		{
			Type type = null;
			if (typeName != null)
			{
				type = Type.GetType("Game." + typeName);
				if (type == null)
				{
					type = Type.GetType(typeName);
				}
				if (type == null) return null;
			}
			else
			{
				return typeof(T); // default to T
			}

			if (type.IsAbstract)
			{
				return null;
			}
			return type;
		}

		public override int GetElementTypeColumnIndex(Table table)
		{
			if (TypeColumnIndex == UNSET_COLUMN_INDEX)
			{
				TypeColumnIndex = table.GetFieldIndex("__type__");
			}
			return TypeColumnIndex;
		}

		public override void Clear()
		{
			infos.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return infos.GetEnumerator();
		}

		System.Collections.Generic.IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return infos.GetEnumerator();
		}

		/// <summary>
		/// Out-of-range indexes past the end return null rather than throwing; negative ones still
		/// throw.
		/// </summary>
		public T this[int i]
		{
			get
			{
				if (i < infos.Count) return infos[i];
				return null;
			}
		}

		public int GetElementListIndex(object element)
		{
			T t = element as T;
			return infos.IndexOf(t);
		}
	}
}
