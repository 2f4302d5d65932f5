/*
 * Groups four text fields and a CrossOut clip in one ShopMenu clip. BonusAmountTF is typed
 * IAPGemsFullTextField, not IAPBonusTextField.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class IAPDescription : SwfMovieClip
	{
		public IAPGemsAmountTextField AmountTF;

		public IAPGemsTextField GemsTF;

		public IAPBonusTextField BonusTF;

		public IAPGemsFullTextField BonusAmountTF;

		public CrossOut DiscountCrossOut;
	}
}
