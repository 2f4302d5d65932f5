/*
 * Holds a promo pip, a new-items pip, a notification and a category checkbox as typed children of
 * one ShopMenu clip.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class CategoryItem : SwfMovieClip
	{
		public ActivePromoPip Promo;

		public NextItemsPip NewItems;

		public Notification Notification;

		public CategoryCheckBox CheckBox;
	}
}
