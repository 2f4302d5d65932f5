/*
 * Looks up a table by name in a Database and loads it as a list or dictionary; an unknown table
 * name returns null instead of throwing.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using static Ixtarex.Engine.Database;

namespace Game
{
	public static class DatabaseExtensions
	{
		public static List<T> LoadTableAsList<T>(this Database db, string name)
		{
			if (db.Tables.TryGetValue(name, out Table table))
			{
				return table.LoadTableAsList<T>();
			}
			return null;
		}

		public static Dictionary<K, V> LoadTableAsDict<K, V>(this Database db, string name, string key = "__id__")
		{
			if (db.Tables.TryGetValue(name, out Table table))
			{
				return table.LoadTableAsDict<K, V>(key);
			}
			return null;
		}
	}
}
