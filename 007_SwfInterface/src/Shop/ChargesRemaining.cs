/*
 * Movie clip wrapping one ChargesRemainingTextField, exposed as TF.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class ChargesRemaining : SwfMovieClip
	{
		public ChargesRemainingTextField TF;
	}
}
