using UserInterface;

namespace SwfInterface.Inventory
{
	//This Is The Tile Class That Wraps Will Be Loaded Into The InventoryList To Display Themes
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class ThemeRowTitle : SwfMovieClip
	{
		/// <summary>
		/// This pairs an art slot with the theme label.
		/// </summary>
		public Placeholder Placeholder;
		public ThemeRowTextField TF;
	}
}
