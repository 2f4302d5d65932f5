/*
 * Supplies row lookup and the second loading stage used by SmartTableLoader. LoadTable fills a
 * TableBase collection row by row, taking each element's type from the collection's type column.
 * ResolveDictAndList runs after LoadRow or LoadEnumRow and fills lists and dictionaries from
 * bracketed columns that LoadHeader parsed into MyFieldInfo entries.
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
using static Ixtarex.Engine.Database;

namespace Game
{
	/// <summary>
	/// One bracketed column: its index, the part before '[' and the text inside, such as 4, "Tags"
	/// and "2".
	/// </summary>
	public class MyFieldInfo
	{
		internal int FieldIdx { get; set; }
		internal string Path { get; set; }
		internal string SubScript { get; set; }
	}

	public static class TableExtensions
	{
		/// <summary>
		/// Returns the first row whose cell is a string equal to value, or -1; non-string cells
		/// never match.
		/// </summary>
		public static int GetRowIndex(this Table table, string field, string value)
		{
			int idx = table.GetFieldIndex(field);
			for (int i = 0; i < table.Rows.Length; ++i)
			{
				object[] row = table.Rows[i];
				string str = row[idx] as string;
				if (str == value)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Parses the header once and shares one property cache across all rows. A typeColumn of -1
		/// passes a null type name to GetElementType, and rows whose type resolves to null are
		/// skipped.
		/// </summary>
		public static T LoadTable<T>(this Table table, Database db) where T : TableBase, new()
		{
			T ret = new T();
			int typeColumn = ret.GetElementTypeColumnIndex(table);

			Dictionary<Type, Dictionary<PropertyInfo, int>> reflexion = new Dictionary<Type, Dictionary<PropertyInfo, int>>();

			// Now deal with header
			Dictionary<string, MyFieldInfo> header = table.LoadHeader();

			for (int i = 0; i < table.Rows.Length; ++i)
			{
				object[] row = table.Rows[i];
				string typeName = typeColumn == -1 ? null : row[typeColumn]?.ToString();
				Type type = ret.GetElementType(typeName);
				if (type != null)
				{
					object elem = table.LoadRow(header, reflexion, row, type);
					ret.AddElement(elem);
				}
			}
			return ret;
		}

		public static void ResolveDictAndList(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, object obj, object[] row)
		{
			Type objType = obj.GetType();
			// Primitives and strings have no properties to fill.
			if( objType.IsPrimitive || objType == typeof(string))
				return;
			if (fieldHeaders != null && fieldHeaders.Count > 0)
			{
				// Is a list ?
				foreach (var prop in obj.GetType().GetProperties())
				{
					string memberName = prop.Name;

					ParameterInfo[] parms = prop.GetIndexParameters();
					if ((parms != null && parms.Length > 0) || prop.SetMethod == null)
					{
						continue;
					}

					// now we're only left with simple property
					object memberValue = prop.GetValue(obj);
					// what's the type of the property
					if (memberValue != null)
					{
						// Only collections that already exist on the object are filled; a null
						// list or dictionary property is left as it is.
						Type memberType = memberValue.GetType();
						if (memberType.IsGenericType && (memberValue is IList || memberValue is IDictionary))
						{
							foreach (var kv in fieldHeaders.Where(x => x.Value.Path == memberName))
							{
								object cellValue = row[kv.Value.FieldIdx];
								if (cellValue != null)
								{
									Type elemType = memberType.GenericTypeArguments[0];
									if (memberType.GenericTypeArguments.Length > 1)
									{
										Type keyType = elemType;
										elemType = memberType.GenericTypeArguments[1];
										IDictionary dict = (IDictionary)memberValue;
										object key;
										// "Stats[Speed]" adds key Speed, parsed into the key type,
										// with the cell converted to the value type; Add throws if
										// that key is already present.
										if (keyType.IsEnum)
											key = Enum.Parse(keyType, kv.Value.SubScript);
										else
											key = Convert.ChangeType(kv.Value.SubScript, keyType);
										dict.Add(key, Convert.ChangeType(cellValue, elemType));
									}
									else
									{
										IList list = (IList)memberValue;
										int idx = Convert.ToInt32(kv.Value.SubScript);
										// Pads with defaults or nulls up to the subscript, so
										// "Tags[2]" on an empty list adds three placeholders
										// before index 2 is set.
										while (idx >= list.Count)
										{
											if (elemType.IsValueType)
												list.Add(Activator.CreateInstance(elemType));
											else
												list.Add(null);
										}
										object value = SmartTableLoader.Create(cellValue, elemType, table, elemType);
										list[idx] = value;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Without rowIdx, the row is found by matching objName against the __id__ column.
		/// </summary>
		public static void ResolveDictAndList(this Table table, Dictionary<string, MyFieldInfo> header, string objName, object obj, int rowIdx = -1)
		{
			ResolveDictAndList(table, header, obj, rowIdx < 0 ? (object[])table.GetRowByFieldValue("__id__", objName) : table.Rows[rowIdx]);
		}
	}
}
