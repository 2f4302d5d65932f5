/*
 * Maps a rarity to the color id used in image file names and to a lowercase display name. A value
 * outside the five defined rarities logs an error instead of throwing.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine;
using Common;

namespace Game
{
    public static class ItemRarityExtensions
    {
        /// <summary>
        /// Every undefined value logs the error and returns an empty string, which would leave the
        /// color out of any path built from it.
        /// </summary>
        public static string GetColorId(this ItemRarity rarity)
        {
            switch (rarity)
            {
                case ItemRarity.Common: return "grey";
                case ItemRarity.Uncommon: return "blue";
                case ItemRarity.Rare: return "green";
                case ItemRarity.Epic: return "pink";
                case ItemRarity.Legendary: return "gold";
            }
            LogUtils.Error("Rarity must be between 0-4 (or 0-14 for gear)");
            return string.Empty;
        }

        /// <summary>
        /// An undefined value logs the error and returns "none".
        /// </summary>
        public static string GetRarityName(this ItemRarity rarity)
        {
            switch (rarity)
            {
                case ItemRarity.Common: return "common";
                case ItemRarity.Uncommon: return "uncommon";
                case ItemRarity.Rare: return "rare";
                case ItemRarity.Epic: return "epic";
                case ItemRarity.Legendary: return "legendary";
            }
            LogUtils.Error("Rarity must be between 0-4 (or 0-14 for gear)");
            return "none";
        }
    }
}
