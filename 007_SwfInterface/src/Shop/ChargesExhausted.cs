/*
 * Movie clip wrapping one ChargesExhaustedTextField, exposed as TF.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class ChargesExhausted : SwfMovieClip
	{
		public ChargesExhaustedTextField TF;
	}
}
