/*
 * Pairs a bonus value text field with a currency icon container. The yield container holds two of
 * these pairs.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class YieldBonusContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetProductionMenu.BonusTextField YieldBonusValueText;

		public SwfInterface.SetProductionMenu.CurrencyIconContainerMovieClip YieldBonusCurrencyIcon;
	}
}
