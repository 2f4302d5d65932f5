/*
 * Gathers the selected slot's parts as typed fields: a synergy clip, a locked panel, a clear
 * button, ally text fields and icon, level and power text, a seven-star strip and a gear rank.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SelectedMinifigView : SwfMovieClip
	{
		public Synergy Synergy;

		public LockedPanel Locked;

		public ClearMinifigButton Btn;

		public AlliesLeftTextField AlliesLeftTF;

		public GuildAllyTextField GuildAllyTF;

		public AddAllyIcon AllyIcon;

		public MinifigLevelTextField LevelTF;

		public SelectedMinifigPowerTextField PowerTF;

		public StarStripMovieClip Stars;

		public SelectedMinifigGearRank GearRank;
	}
}
