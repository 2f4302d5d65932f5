/*
 * Holds a TextBackerNineSlice as BG and a DisclaimerTextField as TF.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class DisclaimerContainer : SwfMovieClip
	{
		public TextBackerNineSlice BG;

		public DisclaimerTextField TF;
	}
}
