/*
 * Holds one field change: the interned index and target field names, plus a CRMTableCell per JSON
 * property, keyed by that property's name.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public class CRMTableFieldChanger
    {
		public string FieldToChange { get; private set; }
		public string IndexField { get; private set; }
		public List<CRMTableCell> TableCells { get; private set; }

		public CRMTableFieldChanger (string idxField, string fieldChange, JObject jsonTableCells)
		{
			FieldToChange = MoreReflection.Intern(fieldChange);
			IndexField = MoreReflection.Intern(idxField);
			TableCells = new List<CRMTableCell>();
			foreach (var prop in jsonTableCells.Properties())
			{
				// Explicit JSON nulls are dropped rather than turned into cells.
				if (prop.Value.Type == JTokenType.Null) continue;
				TableCells.Add(new CRMTableCell(prop.Name, prop.Value));
			}
		}
    }
}
