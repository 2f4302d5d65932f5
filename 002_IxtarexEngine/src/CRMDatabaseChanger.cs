/*
 * Turns a JSON object of table overrides into one CRMTableChanger per property, named by the
 * property key.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class CRMDatabaseChanger
	{
		public List<CRMTableChanger> TableChangers { get; private set; } = new List<CRMTableChanger>();

		public CRMDatabaseChanger()
		{
		}

		public CRMDatabaseChanger(JObject overrideTables = null)
		{
			if (overrideTables != null) ParseTableChangers(overrideTables);
		}

		public void ParseTableChangers(JObject overrideTables)
		{
			// Clears first, so parsing again replaces the list instead of appending to it.
			Clear();
			foreach (var prop in overrideTables.Properties())
			{
				TableChangers.Add(new CRMTableChanger(prop.Name, (JObject)prop.Value));
			}
		}

		public void Clear()
		{
			TableChangers.Clear();
		}
	}
}
