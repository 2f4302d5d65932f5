// Stand-in for the engine's table database (Ixtarex.Engine.Database and its nested Table).
// A database is one text file, found as the game's other files are (GlfStream, under the data
// path) at the name the callers give it (e.g. "Design/Meta.xlsx"). It holds its tables one after
// another: a line "[TableName]", then a line of tab-separated field names, then one row a line
// (blank lines are skipped). Cells: empty (or missing at a row's end) -> null, integer -> long, other number -> double,
// true/false -> bool, anything else -> string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ixtarex.Engine
{
	public class Database
	{
		private static readonly Dictionary<string, Database> sDatabases = new Dictionary<string, Database>();

		/// <summary>The name the database was asked for (its path under the data path).</summary>
		public string File { get; }

		public Dictionary<string, Table> Tables { get; private set; }

		public event EventHandler TablesLoaded;

		private Database(string file)
		{
			File = file;
		}

		/// <summary>
		/// The database of that path, loaded once for each file it resolves to; a bare name also finds a loaded database by
		/// its file name without extension. Null when there is no such database.
		/// </summary>
		public static Database GetDatabase(string name)
		{
			lock (sDatabases)
			{
				string path = GlfStream.Resolve(name);
				if (path == null)
					return sDatabases.Values.FirstOrDefault(d => Path.GetFileNameWithoutExtension(d.File) == name);
				if (sDatabases.TryGetValue(path, out Database db))
					return db;
				db = new Database(name);
				db.Load(path);
				sDatabases[path] = db;
				return db;
			}
		}

		private void Load(string path)
		{
			var tables = new Dictionary<string, Table>();
			string name = null;
			string[] fields = null;
			var rows = new List<object[]>();
			foreach (string line in System.IO.File.ReadLines(path).Append("[]"))
			{
				if (line.Length == 0)
					continue;
				if (line.StartsWith("[") && line.EndsWith("]") && !line.Contains('\t'))
				{
					if (name != null)
						tables[name] = new Table(this, name, fields ?? new string[0], rows.ToArray());
					name = line.Substring(1, line.Length - 2);
					fields = null;
					rows.Clear();
				}
				else if (fields == null)
					fields = line.Split('\t');
				else
				{
					string[] cells = line.Split('\t');
					rows.Add(fields.Select((f, i) => ParseCell(i < cells.Length ? cells[i] : "")).ToArray());
				}
			}
			Tables = tables;
			TablesLoaded?.Invoke(this, EventArgs.Empty);
		}

		private static object ParseCell(string text)
		{
			if (text.Length == 0)
				return null;
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l))
				return l;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
				return d;
			if (bool.TryParse(text, out bool b))
				return b;
			return text;
		}

		public class Table
		{
			public Database Database { get; }
			public string Name { get; }
			public string[] Fields { get; }
			public object[][] Rows { get; }

			public Table(Database database, string name, string[] fields, object[][] rows)
			{
				Database = database;
				Name = name;
				Fields = fields;
				Rows = rows;
			}

			/// <summary>-1 when the table has no such field.</summary>
			public int GetFieldIndex(string field)
			{
				return Array.IndexOf(Fields, field);
			}

			/// <summary>The first row whose cell in that field reads as value; null when none.</summary>
			public object[] GetRowByFieldValue(int fieldIndex, string value)
			{
				return Rows.FirstOrDefault(r => Convert.ToString(r[fieldIndex], CultureInfo.InvariantCulture) == value);
			}

			public object[] GetRowByFieldValue(string field, string value)
			{
				int idx = GetFieldIndex(field);
				return idx < 0 ? null : GetRowByFieldValue(idx, value);
			}

			/// <summary>The cells of that field, one a row; null when the table has no such field.</summary>
			public object[] GetColumnForField(string field)
			{
				int idx = GetFieldIndex(field);
				return idx < 0 ? null : Rows.Select(r => r[idx]).ToArray();
			}

			public T[] GetColumnForField<T>(string field)
			{
				return GetColumnForField(field)?.Select(c => c == null ? default(T) : (T)Convert.ChangeType(c, typeof(T), CultureInfo.InvariantCulture)).ToArray();
			}

			/// <summary>
			/// The type a row is loaded as: the type named in its "__type__" cell (looked up beside
			/// defaultType first), else defaultType.
			/// </summary>
			public Type GetType(object[] row, Type defaultType)
			{
				int idx = GetFieldIndex("__type__");
				string typeName = idx < 0 ? null : row[idx] as string;
				if (string.IsNullOrEmpty(typeName))
					return defaultType;
				return defaultType.Assembly.GetType(defaultType.Namespace + "." + typeName) ?? Type.GetType(typeName) ?? defaultType;
			}

			public Type GetType<T>(int rowIndex)
			{
				return GetType(Rows[rowIndex], typeof(T));
			}
		}
	}
}
