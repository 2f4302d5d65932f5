using System.Collections.Generic;

namespace Game.Components.UI
{
	/// <summary>
	/// Data used in the team selectio Screens for Minifigs.
	/// </summary>
	public class MinifigSelectionData
	{
		public int EnergyCost { get; set; }
		/// <summary>
		/// Defaults to campaign unless the screen sets another quest type.
		/// </summary>
		public string QuestType { get; set; } = "Campaign";
		public string SubTitle { get; set; }
		/// <summary>
		/// Starts empty, never null, so callers can add without a check.
		/// </summary>
		public List<string> SelectedMinifigs { get; set; } = new List<string>();
		public BattleRestrictions Restrictions { get; set; }
		public string SelectedSet { get; set; }
	}
}
