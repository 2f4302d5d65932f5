/*
 * Defines a movie clip whose only added field is a currency icon container,
 * mThresholdCurrencyIcon.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class ThresholdContainerMovieClip : SwfInterface.SwfMovieClip
	{
		public SwfInterface.SetProductionMenu.CurrencyIconContainerMovieClip mThresholdCurrencyIcon;
	}
}
