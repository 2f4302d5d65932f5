/*
 * Names the images under Menus/images/hud/ as const string paths taken from two subfolders,
 * gachaMenu and VD_Screen. The constant names drop the subfolder, so kCoinPileLarge and
 * kVdsIconsGold look alike while their paths differ by directory. Moving a file to the other
 * subfolder changes the value but not the name.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Generated class containing paths to all images in the Hud folder.
    /// </summary>
    public static class Hud
    {
        /// <summary>
        /// Three coin piles in large, med and small sizes. The constants keep the file's
        /// abbreviation Med rather than a full word.
        /// </summary>
        public const string kCoinPileLarge = "Menus/images/hud/gachaMenu/coin_pile_large.png";
        public const string kCoinPileMed = "Menus/images/hud/gachaMenu/coin_pile_med.png";
        public const string kCoinPileSmall = "Menus/images/hud/gachaMenu/coin_pile_small.png";
        /// <summary>
        /// There is one bag image per kind of bag. The tutorial bag also has a separate zombie
        /// variant, the only bag with a second image.
        /// </summary>
        public const string kGachaBagBuilder = "Menus/images/hud/gachaMenu/gacha_bag_builder.png";
        public const string kGachaBagChef = "Menus/images/hud/gachaMenu/gacha_bag_chef.png";
        public const string kGachaBagCwr = "Menus/images/hud/gachaMenu/gacha_bag_cwr.png";
        public const string kGachaBagExplorer = "Menus/images/hud/gachaMenu/gacha_bag_explorer.png";
        public const string kGachaBagFreeDaily = "Menus/images/hud/gachaMenu/gacha_bag_free_daily.png";
        public const string kGachaBagPremium = "Menus/images/hud/gachaMenu/gacha_bag_premium.png";
        public const string kGachaBagTutorial = "Menus/images/hud/gachaMenu/gacha_bag_tutorial.png";
        public const string kGachaBagTutorialZombie = "Menus/images/hud/gachaMenu/gacha_bag_tutorial_zombie.png";
        public const string kGachaShardBarFillGreen = "Menus/images/hud/gachaMenu/gacha_shard_bar_fill_green.png";
        public const string kVdsBackerDarkpurple = "Menus/images/hud/VD_Screen/vds_backer_darkpurple.png";
        public const string kVdsBackerDefeat = "Menus/images/hud/VD_Screen/vds_backer_defeat.png";
        public const string kVdsBackerPvp = "Menus/images/hud/VD_Screen/vds_backer_pvp.png";
        public const string kVdsBackerPvprank = "Menus/images/hud/VD_Screen/vds_backer_pvprank.png";
        public const string kVdsBackerSuccess = "Menus/images/hud/VD_Screen/vds_backer_success.png";
        /// <summary>
        /// The non-PvP medal icons cover bronze, silver, gold and a locked state. There is no
        /// platinum here, unlike the PvP set below.
        /// </summary>
        public const string kVdsIconsBronze = "Menus/images/hud/VD_Screen/vds_icons_bronze.png";
        public const string kVdsIconsGold = "Menus/images/hud/VD_Screen/vds_icons_gold.png";
        public const string kVdsIconsLocked = "Menus/images/hud/VD_Screen/vds_icons_locked.png";
        public const string kVdsIconsSilver = "Menus/images/hud/VD_Screen/vds_icons_silver.png";
        /// <summary>
        /// PvP icons pair each of bronze, silver, gold and platinum with a _top variant, eight
        /// constants in all. To choose a path, code needs both the tier and whether it is the top
        /// variant.
        /// </summary>
        public const string kVdsPvpIconsBronze = "Menus/images/hud/VD_Screen/vds_pvp_icons_bronze.png";
        public const string kVdsPvpIconsBronzeTop = "Menus/images/hud/VD_Screen/vds_pvp_icons_bronze_top.png";
        public const string kVdsPvpIconsGold = "Menus/images/hud/VD_Screen/vds_pvp_icons_gold.png";
        public const string kVdsPvpIconsGoldTop = "Menus/images/hud/VD_Screen/vds_pvp_icons_gold_top.png";
        public const string kVdsPvpIconsPlatinum = "Menus/images/hud/VD_Screen/vds_pvp_icons_platinum.png";
        public const string kVdsPvpIconsPlatinumTop = "Menus/images/hud/VD_Screen/vds_pvp_icons_platinum_top.png";
        public const string kVdsPvpIconsSilver = "Menus/images/hud/VD_Screen/vds_pvp_icons_silver.png";
        public const string kVdsPvpIconsSilverTop = "Menus/images/hud/VD_Screen/vds_pvp_icons_silver_top.png";
    }
}
