/*
 * Maps a currency key to its localized item name: both hard-currency keys share one name, and any
 * other key, null included, gets a fixed placeholder string.
 */
using Game.Localization;

namespace Game
{
	public static class InventoryUtils
	{
		public static string GetCurrencyLocFromCurrencyKey(string currencyKey)
		{
			switch (currencyKey)
			{
				case "SoftCurrency":
					return ITEMS.SOFT_CURRENCY;
				case "HardCurrency":
				case "PaidHardCurrency":
					return ITEMS.HARD_CURRENCY;
				case "Energy":
					return ITEMS.ENERGY;
				case "BrickSeparator":
					return ITEMS.BRICK_SEPARATOR;
				default:
					return "<INVALID KEY>";
			}
		}
	}
}
