/*
 * Defines a shop item clip tagged with ShopMenu.swf that gathers a broad set of child elements as
 * typed public fields. These include the title, info button, notification, discount pieces, charge
 * counters, purchase buttons with their placeholders, sale timer parts, the resource amount,
 * ownership text and two background nine-slices. Each field is set or shown independently, and
 * several fields share one type.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ShopItem : global::SwfInterface.SwfMovieClip
	{
		public global::SwfInterface.Shop.ItemTitleTextField TitleTF;

		public global::SwfInterface.Shop.BundleInfoButton InfoBtn;

		public global::SwfInterface.Shop.Notification Notification;

		public global::SwfInterface.Shop.ItemDividerTextField DividerTF;

		public global::SwfInterface.Shop.DisclaimerContainer Disclaimer;

		public global::SwfInterface.Shop.ChargesRemaining ChargesRemaining;

		public global::SwfInterface.Shop.ChargesExhausted ChargesExhausted;

		/// <summary>
		/// OneUpBtn, TwoByTwoUpBtn, TwoUpBtn, GachaBtn and ThreeUpBtn all share GreenButton, so
		/// only their field names tell them apart.
		/// </summary>
		public global::SwfInterface.Shop.GreenButton OneUpBtn;

		public global::SwfInterface.Shop.GreenButton TwoByTwoUpBtn;

		public global::SwfInterface.Shop.Tag Tag;

		public global::SwfInterface.Shop.ItemSaleTag Sale;

		public global::SwfInterface.Shop.IAPDescription IAPDescription;

		public global::SwfInterface.Shop.DiscountedFromTextField DiscountedTF;

		public global::SwfInterface.Shop.CrossOut DiscountCrossOut;

		public global::SwfInterface.Shop.GreenButton TwoUpBtn;

		public global::SwfInterface.Shop.TwoUpBundlePlaceholder TwoUpBundlePlaceholder;

		public global::SwfInterface.Shop.TwoUpDescTextField TwoUpDescTF;

		/// <summary>
		/// TwoUpSlimBtn and FourUpBtn use SlimGreenButton, whose only added field is a
		/// SlimButtonTextField label.
		/// </summary>
		public global::SwfInterface.Shop.SlimGreenButton TwoUpSlimBtn;

		/// <summary>
		/// The Gacha timer fields reuse the ThreeUp sale timer types, and GachaPlaceholder shares
		/// the ThreeUpPlaceholder type with the ThreeUpPlaceholder field.
		/// </summary>
		public global::SwfInterface.Shop.ThreeUpSaleTimerTextField GachaSaleTimerTF;

		public global::SwfInterface.Shop.ThreeUpSaleTimeBacker GachaSaleTimeBacker;

		public global::SwfInterface.Shop.GreenButton GachaBtn;

		public global::SwfInterface.Shop.ThreeUpPlaceholder GachaPlaceholder;

		/// <summary>
		/// ResourceAmount's only added field is a ResourceAmountTextField named TF.
		/// </summary>
		public global::SwfInterface.Shop.ResourceAmount ResourceAmount;

		public global::SwfInterface.Shop.GreenButton ThreeUpBtn;

		public global::SwfInterface.Shop.ThreeUpPlaceholder ThreeUpPlaceholder;

		public global::SwfInterface.Shop.FourUpTimerBacker FourUpTimerBacker;

		public global::SwfInterface.Shop.FourUpItem Item;

		public global::SwfInterface.Shop.SlimGreenButton FourUpBtn;

		public global::SwfInterface.Shop.AmountBar AmountBar;

		public global::SwfInterface.Shop.YouOwnTextField YouOwnTF;

		/// <summary>
		/// BG and SaleBG are two distinct nine-slice types.
		/// </summary>
		public global::SwfInterface.Shop.ItemBackerNineSlice BG;

		public global::SwfInterface.Shop.SaleItemBackerNineSlice SaleBG;
	}
}
