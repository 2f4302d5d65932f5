using UserInterface;

namespace SwfInterface.Inventory
{
	//Simple Class For Accessing The Fill Tint Nested In The Border To Display When Clicked
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class CategoryRowBorder : SwfMovieClip
	{
	}
}
