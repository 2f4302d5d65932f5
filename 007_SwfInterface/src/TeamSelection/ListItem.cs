/*
 * Describes one list entry: power and level text fields, a gear rank clip, a StarStrip, and
 * placeholder clips for talisman, item and set.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class ListItem : SwfMovieClip
	{
		public IndividualPowerTextField PowerTF;

		public GearRanks GearRank;

		public StarStrip Stars;

		public MinifigLevelTextField LevelTF;

		public SetTalismenPlaceholder TalismanPlaceholder;

		public ItemPlaceholder Placeholder;

		public SetItemPlaceholder SetPlaceholder;
	}
}
