/*
 * Groups the production yield display as typed public fields: a coins text field, a timer text
 * field, a currency icon, two bonus containers and a background clip. Bonus_0 and Bonus_1 share
 * one type, so only their names tell them apart.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class YieldContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetProductionMenu.YieldTextField YieldCoinsText;

		public SwfInterface.SetProductionMenu.TimerTextField mYieldTimeText;

		public SwfInterface.SetProductionMenu.CurrencyIconContainerMovieClip YieldCurrencyIcon;

		public SwfInterface.SetProductionMenu.YieldBonusContainerMovieClip Bonus_0;

		public SwfInterface.SetProductionMenu.YieldBonusContainerMovieClip Bonus_1;

		public SwfInterface.SetProductionMenu.YieldBGContainerMovieClip BG;
	}
}
