/*
 * Pairs a ClockIcon with a DealOnTextField inside one ShopMenu clip.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class DealPane : SwfMovieClip
	{
		public ClockIcon Icon;

		public DealOnTextField TF;
	}
}
