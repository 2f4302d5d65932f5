/*
 * Holds three text fields and a LockedPanelBacker. SelectedMinifigView and SetSelectionBar each
 * embed one as their Locked field.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class LockedPanel : SwfMovieClip
	{
		public LevelsTextField LevelTextTF;

		public UnlocksInTextField UnlocksInTF;

		public LevelTextField LevelTF;

		public LockedPanelBacker BG;
	}
}
