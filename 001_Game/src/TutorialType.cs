/*
 * Tutorial steps numbered implicitly from 0 in declaration order, 53 members in all. Inserting a
 * member mid-list shifts every later ordinal, so new steps are safest added at the end.
 */
namespace Game
{
	public enum TutorialType
	{
		FirstStart,
		FirstAPTurn,
		SecondAPTurn,
		FirstAPAOE,
		FirstRewards,
		FirstPiptownVisit,
		Store,
		BlindBag,
		HomeButton,
		AssembleCharacter,
		AssembleCharacter2,
		MFDetails_Home,
		Dailies,
		Dailies2,
		FirstCampaignMap,
		TeamSelect,
		SecondAPTurnMeter,
		SecondAPTargeting,
		SecondAP,
		SecondRewardScreen,
		SeconPiptown,
		MinifigList,
		LevelUpTutorial,
		LevelUp2,
		ThirdPiptown,
		CampaignSelect,
		SecondCampaignMap,
		SecondTeamSelect,
		ThirdCombatRound1,
		ThirdAPStatus,
		ThirdCombatRound2,
		EndThirdFight,
		FourthPiptown,
		Dailies3,
		BuildEvent,
		SelectEvent,
		SelectEventNode,
		SelectEventTeam,
		EventBattleStart,
		EventBattleEnd,
		BuildSetArch,
		Neighbourhoods,
		BuildSet,
		BuildSet_Panel,
		/// <summary>
		/// FinalStep is 44, and the members after it run up to GuildIntro at 52.
		/// </summary>
		FinalStep,
        MashupIntro,
        MashupRewards,
        MashupStore,
        Challenges,
        PvPIntro,
		PvPTeam,
		PvPResults,
		GuildIntro
	};
}
