/*
 * Turns rows of engine Tables into typed objects by reflection. LoadTableAsList and
 * LoadTableAsDict parse the bracketed column headers once with LoadHeader, then build one object
 * per row through LoadObject or LoadEnumCollectionObject, which call LoadRow or LoadEnumRow. Those
 * match writable properties, or enum member names, to same-named columns, convert each non-null
 * cell with Create, and then pass the bracketed columns to ResolveDictAndList. Create also follows
 * '#' references into other tables, possibly in another database, loading the referenced row or
 * the whole table recursively. Column maps are cached in a dictionary the caller passes;
 * LoadObject and LoadEnumCollectionObject start a fresh one on every call.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using static Ixtarex.Engine.Database;

namespace Game
{
	public static class SmartTableLoader
	{
		/// <summary>
		/// Database and table names in references; \w already covers letters, digits and
		/// underscore.
		/// </summary>
		private static string word = @"[\w_][\w_\d]*";
		/// <summary>
		/// Row selector after the optional '&amp;': word characters and '=', possibly empty, so
		/// both "Sword" and "name=Sword" fit.
		/// </summary>
		private static string word2 = @"[\w_\d=]*";

		//         group of            BD            #         Table     &      Row id, idx, prefix, ...
		private static Regex re = new Regex(@"(" + word + @")?#(" + word + @")&?(" + word2 + ")?");

		/// <summary>
		/// When id is "__row__", idValue is parsed as a position, so GetRow("__row__", "3") returns
		/// Rows[3]; otherwise id names the column to search, and an unknown column gives null
		/// rather than an error.
		/// </summary>
		public static object[] GetRow(this Table table, string id, string idValue)
		{
			object[] row = null;
			if (id == "__row__")
			{
				row = table.Rows[Convert.ToInt32(idValue)];
			}
			else
			{
				int idx = table.GetFieldIndex(id);
				if (idx >= 0)
				{
					row = (object[])table.GetRowByFieldValue(idx, idValue);
				}
			}
			return row;
		}

		/// <summary>
		/// Converts one raw cell to keyType, trying in order: strings containing '#' are
		/// references, enums are parsed by name, a null cell for a struct becomes its default, List
		/// types take comma-separated text, Nullable types convert to the underlying type, and
		/// anything else goes through Convert.ChangeType. table supplies the default database for
		/// references; if no branch sets a value, null is returned.
		/// </summary>
		public static object Create(object cellValue, Type keyType, Table table, Type propertyType)
		{
			string str_cellValue = cellValue as string;
			object value = null;
			if (str_cellValue != null && str_cellValue.Contains('#'))
			{
				// Each reference in the string is resolved in turn, and a later one that resolves
				// replaces the value of an earlier one.
				MatchCollection matches = re.Matches(str_cellValue);
				if (matches.Count > 0)
				{
					foreach (Match match in matches)
					{
						GroupCollection groups = match.Groups;
						// For "Other#Items&name=Sword" this gives bd "Other", tableName "Items"
						// and rowid "name=Sword"; "#Items" leaves bd empty, so the current table's
						// database is used.
						string bd = groups[1].ToString();
						string tableName = groups[2].ToString();
						string rowid = groups[3].ToString();
						var db = string.IsNullOrEmpty(bd) ? table.Database : Database.GetDatabase(bd);
						// An unknown database or table leaves the value null without raising an
						// error.
						if (db != null && db.Tables.TryGetValue(tableName, out Table tableref))
						{
							if (typeof(TableBase).IsAssignableFrom(keyType))
							{
							}
							else if (keyType.IsGenericType && keyType.GetGenericTypeDefinition() == typeof(List<>))
							{
								// A List target takes the whole referenced table, one element per
								// row, so a List<Item> property with "#Items" receives every row
								// of Items.
								value = tableref.LoadTableAsList(keyType.GenericTypeArguments[0]);
							}
							else
							{
								// "Sword" searches the __id__ column for "Sword", while
								// "name=Sword" searches the name column for "Sword"; an empty
								// rowid searches __id__ for the empty string.
								var value_split = rowid.Split('=');
								string id1 = value_split[0];
								string id2 = "__id__";
								if (value_split.Length >= 2)
								{
									id2 = id1;
									id1 = value_split[1];
								}
								var refRow = tableref.GetRow(id2, id1);
								if (refRow != null)
								{
									// A fresh cache is needed because cached maps hold column
									// indices of one table, and the referenced table has its own
									// layout.
									Dictionary<Type, Dictionary<PropertyInfo, int>> nmap = new Dictionary<Type, Dictionary<PropertyInfo, int>>();
									var type = tableref.GetType(refRow, propertyType);
									// The referenced table's header is parsed too, so its
									// bracketed columns are filled, and its own references recurse
									// further.
									value = LoadRow(tableref, LoadHeader(tableref), nmap, refRow, type);
								}
							}
						}
					}
				}
			}
			else if (keyType.IsEnum)
			{
				// no member info with this enum -> create from string
				value = Enum.Parse(keyType, cellValue as string);
			}
			else if (cellValue == null && keyType.IsValueType)
			{
				// A null cell for a value type yields its default, such as 0 for int, rather than
				// null.
				value = Activator.CreateInstance(keyType); // struct
			}
			else if (keyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(List<>))
			{
				// Text such as "1,2,3" for a List<int> gives [1, 2, 3]; element types that are
				// neither enums, primitives nor string are skipped, and empty text gives an empty
				// list rather than null.
				var lst = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(propertyType.GenericTypeArguments[0]));
				// Invariant culture makes a numeric cell turn into the same text on every machine
				// before it is split.
				var str = Convert.ToString(cellValue, System.Globalization.CultureInfo.InvariantCulture);
				//check for syntaxic sugar
				if (!string.IsNullOrEmpty(str))
				{
					var typ = propertyType.GenericTypeArguments[0];
					foreach (var val in str.Split(','))
					{
						if (typ.IsEnum)
						{
							lst.Add(Enum.Parse(typ, val));
						}
						else if (typ.IsPrimitive || typ == typeof(string))
						{
							lst.Add(Convert.ChangeType(val, propertyType.GenericTypeArguments[0]));
						}
					}
				}
				value = lst;
			}
			else
			{
				if (keyType.IsGenericType && keyType.GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					var tmp = Nullable.GetUnderlyingType(keyType);
					// Empty strings leave the value null.
					if (cellValue is string && !string.IsNullOrEmpty(cellValue as string))
					{
						if (tmp.IsEnum)
						{
							value = Enum.Parse(tmp, cellValue as string);
						}
						else {
							value = Convert.ChangeType(cellValue, tmp != null ? tmp : keyType);
						}
					}
					else if (!(cellValue is string))
					{
						// Non-string cells, such as a number, are converted to the underlying type
						// directly.
						value = Convert.ChangeType(cellValue, tmp != null ? tmp : keyType);
					}
				}
				else
				{
					// Convert.ChangeType throws when the cell cannot be converted, for example
					// "abc" to int.
					value = Convert.ChangeType(cellValue, keyType);
				}
			}
			return value;
		}

		/// <summary>
		/// Creates the object through its parameterless constructor. reflexion caches, per type,
		/// which writable properties have a same-named column, so rows of the same type reuse the
		/// map; because it stores column indices, the cache must belong to this table. Null cells
		/// are skipped, so those properties keep their initial values.
		/// </summary>
		public static object LoadRow(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, Dictionary<Type, Dictionary<PropertyInfo, int>> reflexion, object[] row, Type type)
		{
			object obj = Activator.CreateInstance(type);

			if (!reflexion.ContainsKey(type))
			{
				var propMap = new Dictionary<PropertyInfo, int>();

				foreach (var info in type.GetProperties().Where(x => x.CanWrite))
				{
					int idx = table.GetFieldIndex(info.Name);
					if (idx >= 0)
					{
						propMap[info] = idx;
					}
				}

				reflexion[type] = propMap;
			}

			// Bracketed columns such as "Tags[0]" match no property name, so ResolveDictAndList
			// fills them afterwards.
			foreach (var kv in reflexion[type])
			{
				var cell = row[kv.Value];
				if (cell != null)
				{
					var propertyType = kv.Key.PropertyType;
					var value = Create(cell, propertyType, table, kv.Key.PropertyType);
					kv.Key.SetValue(obj, value);
				}
			}

			// and now dict & list
			table.ResolveDictAndList(fieldHeaders, obj, row);
			return obj;
		}

		/// <summary>
		/// Reads a row whose columns are named after enum members: the cache maps each member's
		/// underlying int to the index of the column with its name, members without a column are
		/// left out, and each non-null cell is converted with Create and stored under that key.
		/// </summary>
		public static object LoadEnumRow(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, Dictionary<Type, Dictionary<int, int>> reflexion, object[] row, Type keyType, Type valueType)
		{
			IDictionary dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
			if (!reflexion.ContainsKey(keyType))
			{
				var mapping = new Dictionary<int, int>();
				foreach (var name in Enum.GetValues(keyType))
				{
					int idx = table.GetFieldIndex(name.ToString());
					if (idx >= 0)
					{
						mapping[(int)name] = idx;
					}
				}
				reflexion[keyType] = mapping;
			}

			foreach (var kv in reflexion[keyType])
			{
				var cell = row[kv.Value];
				if (cell != null)
				{
					dict[kv.Key] = Create(cell, valueType, table, valueType);
				}
			}

			// resolve dict and list
			table.ResolveDictAndList(fieldHeaders, dict, row);
			return dict;
		}

		/// <summary>
		/// The column cache is new on each call, so nothing is shared between rows.
		/// </summary>
		public static object LoadEnumCollectionObject(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, int rowIdx, Type keyType, Type valueType)
		{
			var row = table.Rows[rowIdx];
			var nmap = new Dictionary<Type, Dictionary<int, int>>();
			return LoadEnumRow(table, fieldHeaders, nmap, row, keyType, valueType);
		}

		/// <summary>
		/// The property cache is new on each call, so each row maps its type's properties afresh.
		/// </summary>
		public static object LoadObject(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, int rowIdx, Type type)
		{
			var row = table.Rows[rowIdx];
			var nmap = new Dictionary<Type, Dictionary<PropertyInfo, int>>();
			return LoadRow(table, fieldHeaders, nmap, row, type);
		}

		/// <summary>
		/// No header is passed, so ResolveDictAndList does nothing and bracketed columns stay
		/// unfilled.
		/// </summary>
		public static T LoadObject<T>(this Table table, int rowIdx)
		{
			return (T)table.LoadObject(null, rowIdx, table.GetType<T>(rowIdx));
		}

		/// <summary>
		/// If no row's fieldName cell equals name as a string, GetRowIndex returns -1 and indexing
		/// Rows with it fails.
		/// </summary>
		public static T LoadObject<T>(this Table table, string name, string fieldName = "__id__")
		{
			var rowIdx = table.GetRowIndex(fieldName, name);
			return table.LoadObject<T>(rowIdx);
		}

		/// <summary>
		/// Only columns ending in ']' are kept: "Tags[2]" gives Path "Tags" and SubScript "2", and
		/// "Stats[Speed]" gives Path "Stats" and SubScript "Speed". Entries are keyed by the full
		/// column name and keep the column's index.
		/// </summary>
		public static Dictionary<string, MyFieldInfo> LoadHeader(this Table table)
		{
			Dictionary<string, MyFieldInfo> fieldInfos = new Dictionary<string, MyFieldInfo>();

			for (int i = 0; i < table.Fields.Length; i++)
			{
				string field = table.Fields[i];
				if (!field.EndsWith("]"))
				{
					continue;
				}
				// The greedy (.*) runs to the last ']', so "A[b][c]" gives SubScript "b][c".
				var match = System.Text.RegularExpressions.Regex.Match(field, @"([_\w][_\w\d]*)\[(.*)\]");
				if (match != null && match.Groups.Count == 3)
				{
					var path = match.Groups[1].ToString();
					var subscript = match.Groups[2].ToString();
					fieldInfos[field] = new MyFieldInfo { FieldIdx = i, Path = path, SubScript = subscript };
				}
			}
			return fieldInfos;
		}

		/// <summary>
		/// One element per row, in row order; each row's concrete type comes from GetType, and the
		/// header is parsed once for all rows.
		/// </summary>
		public static IList LoadTableAsList(this Table table, Type elemType)
		{
			Type listType = typeof(List<>).MakeGenericType(new[] { elemType });
			IList ret = (IList)Activator.CreateInstance(listType);

			var fieldHeaders = table.LoadHeader();

			// lets iterate on all rows
			for (int i = 0; i < table.Rows.Length; i++)
			{
				object res = table.LoadObject(fieldHeaders, i, table.GetType(table.Rows[i], elemType));
				ret.Add(res);
			}
			return ret;
		}

		public static List<T> LoadTableAsList<T>(this Table table)
		{
			return (List<T>)table.LoadTableAsList(typeof(T));
		}

		/// <summary>
		/// Keys come from keyColumn converted to keyType, so "7" becomes 7 for int, and a repeated
		/// key makes IDictionary.Add throw. A Dictionary value type with an enum key loads each row
		/// as an enum-keyed dictionary; any other value type loads each row as one object.
		/// </summary>
		public static IDictionary LoadTableAsDict(this Table table, string keyColumn, Type keyType, Type valueType)
		{
			Type dictType = typeof(Dictionary<,>).MakeGenericType(new[] { keyType, valueType });
			var ret = (IDictionary)Activator.CreateInstance(dictType);
			int idx = table.GetFieldIndex(keyColumn);

			var fieldHeaders = table.LoadHeader();

			// lets iterate on all rows
			for (int i = 0; i < table.Rows.Length; i++)
			{
				object kvalue = table.Rows[i][idx];

				// special check for dictionary<enum,dictionary<enum,specificclass>>
				object value = null;
				if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				{
					Type valkType = valueType.GetGenericArguments()[0];
					Type valvType = valueType.GetGenericArguments()[1];
					if (valkType.IsEnum)
					{
						value = table.LoadEnumCollectionObject(fieldHeaders, i, valkType, table.GetType(table.Rows[i], valvType));
					}
				}
				if (value == null)
				{
					value = table.LoadObject(fieldHeaders, i, table.GetType(table.Rows[i], valueType));
				}

				ret.Add(Convert.ChangeType(kvalue, keyType), value);
			}
			return ret;
		}

		public static Dictionary<K, V> LoadTableAsDict<K, V>(this Table table, string key = "__id__")
		{
			return (Dictionary<K, V>)table.LoadTableAsDict(key, typeof(K), typeof(V));
		}
	}
}
