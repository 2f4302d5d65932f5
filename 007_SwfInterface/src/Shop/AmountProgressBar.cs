/*
 * Extends SwfDelayedProgressBar with four nine-slice parts. The fields fill and Fill are separate
 * fields of different types, so keep their case exactly.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class AmountProgressBar : SwfDelayedProgressBar
	{
		public CompletedAmountNineSlice Complete;

		public AmountFillMaskNineSlice fill;

		public AmountFillNineSlice Fill;

		public AmountBackerNineSlice bg;
	}
}
