/*
 * Inventory row movie clip that exposes its border clip as Border.
 */
using UserInterface;

namespace SwfInterface.Inventory
{
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class CategoryRow : SwfMovieClip
	{
		public CategoryRowBorder Border;
	}
}
