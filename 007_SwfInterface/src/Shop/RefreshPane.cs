/*
 * Groups a RefreshButton, a ClockIcon and two text fields, TF and TimeTF, in one clip.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class RefreshPane : SwfMovieClip
	{
		public RefreshButton Btn;

		public ClockIcon Icon;

		public RefreshesInTextField TF;

		public RefreshTimeTextField TimeTF;
	}
}
