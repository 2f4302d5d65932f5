/*
 * Editor component holding one team for a simulation: its figures, a chosen set and a set rank.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
	[Component("Tools/SimulationTeamData", false)]
	public class SimulationTeamData : GameComponent
	{
		[Choice("Sets")]
		public string SetId { get; set; }

		public List<MinifigData> GetDatas()
		{
			List<MinifigData> ret = new List<MinifigData>();
			// Converts each figure entry in list order.
			FigData.ForEach(data => ret.Add(data.ToData()));
			return ret;
		}

		public List<MinifigInformation> FigData { get; set; } = new List<MinifigInformation>();
		public int SetRank { get; set; } = 1;
	}
}
