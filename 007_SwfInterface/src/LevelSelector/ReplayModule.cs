/*
 * Replay section of the side panel, made of a playable-in text, a skip replay timer button and a
 * battle replay container.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ReplayModule : SwfMovieClip 
	{
		public BattlePlayableInTextField PlayableInTF;
		public SkipReplayTimerButton SkipReplayBtn;
		public BattlePlayableContainer BattleReplay;
	}
}
