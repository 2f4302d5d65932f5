/*
 * Pairs an AmountTextField (TF) with an AmountProgressBar (Bar) in one ShopMenu clip.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class AmountBar : SwfMovieClip
	{
		public AmountTextField TF;

		public AmountProgressBar Bar;
	}
}
