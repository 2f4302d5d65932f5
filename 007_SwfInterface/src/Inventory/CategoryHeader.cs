using UserInterface;

namespace SwfInterface.Inventory
{
	//Instance Features  
	//Placeholder  
	//CategoryText  
	//Arrow  
	//Usage  
	//This Is The Tile Class That Wraps Will Be Loaded Into The InventoryList To Display Categories
	[SwfAsset("Flash/InventoryMenu.swf")]
	public class CategoryHeader : SwfMovieClip
	{
		/// <summary>
		/// Category headers share the placeholder type with items and theme rows.
		/// </summary>
		public Placeholder Placeholder;
		public CategoryTextField TF;
		public Arrow Arrow;
	}
}
