/*
 * Reads one table's overrides. Each property name must split on '@' into exactly two parts, the
 * index field and then the field to change, and each value must be a JSON object of cells.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public class CRMTableChanger
    {
		public string TableName { get; private set; }
		public List<CRMTableFieldChanger> FieldChangers { get; private set; }
		static char fieldIndexSeparator = '@';

		public CRMTableChanger(string tablename, JObject jsonTable)
		{
			TableName = tablename;
			FieldChangers = new List<CRMTableFieldChanger>();
			foreach (var prop in jsonTable.Properties())
			{
				string[] values = prop.Name.Split(fieldIndexSeparator);
				// "Id@Price" passes; "Price" or "a@b@c" throw.
				if (values.Length != 2) throw new GameParameterSelectorNotFoundException("Field changer "+ prop.Name + " do not contain 2 part separated by @");
				FieldChangers.Add(new CRMTableFieldChanger(values[0], values[1], (JObject)prop.Value));
			}
		}
    }
}
