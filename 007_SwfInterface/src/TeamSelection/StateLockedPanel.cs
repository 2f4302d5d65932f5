/*
 * Pairs a StateUnlockConditionTextField with a GenericBackerNineSlice, held as SetSelectionBar's
 * StateLocked.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class StateLockedPanel : SwfMovieClip
	{
		public StateUnlockConditionTextField ConditionTextTF;

		public GenericBackerNineSlice BG;
	}
}
