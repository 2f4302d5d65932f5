/*
 * Gives the rest of the UI one named string constant per image under Menus/images/common/, so
 * callers write kIconStats instead of typing out the relative path. Each name is k followed by the
 * file name's underscore-separated words in PascalCase, without the .png, e.g.
 * home_icon_campaign.png becomes kHomeIconCampaign. Being const, each value is copied into every
 * compiled caller, so a changed path only takes effect once the code that uses it is rebuilt. The
 * class has no state and no methods, and nothing here loads a file or checks that it exists.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Generated class containing paths to all images in the Common folder.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The plain and _checked images are the two states of one checkbox, so a caller switching
        /// on a bool picks between kBtnCheckbox and kBtnCheckboxChecked.
        /// </summary>
        public const string kBtnCheckbox = "Menus/images/common/btn_checkbox.png";
        public const string kBtnCheckboxChecked = "Menus/images/common/btn_checkbox_checked.png";
        /// <summary>
        /// Normal and pressed images of the same button: the pressed one carries the _pressed
        /// suffix and the normal one has none.
        /// </summary>
        public const string kBtnFreemiumHome = "Menus/images/common/btn_freemium_home.png";
        public const string kBtnFreemiumHomePressed = "Menus/images/common/btn_freemium_home_pressed.png";
        public const string kDownloadBar = "Menus/images/common/download_bar.png";
        public const string kDownloadDot = "Menus/images/common/download_dot.png";
        /// <summary>
        /// Nine home icons share the home_icon_ prefix. The PvP file keeps its capitals
        /// (home_icon_PvP.png), while the pvp shop icon further down is all lowercase. Where a
        /// lookup is case-sensitive, the string must match the file exactly, whatever the constant
        /// is called.
        /// </summary>
        public const string kHomeIconCampaign = "Menus/images/common/home_icon_campaign.png";
        public const string kHomeIconChallenges = "Menus/images/common/home_icon_challenges.png";
        public const string kHomeIconEvents = "Menus/images/common/home_icon_events.png";
        public const string kHomeIconGuilds = "Menus/images/common/home_icon_guilds.png";
        public const string kHomeIconNeighborhoods = "Menus/images/common/home_icon_neighborhoods.png";
        public const string kHomeIconNews = "Menus/images/common/home_icon_news.png";
        public const string kHomeIconPvP = "Menus/images/common/home_icon_PvP.png";
        public const string kHomeIconShop = "Menus/images/common/home_icon_shop.png";
        public const string kHomeIconTodo = "Menus/images/common/home_icon_todo.png";
        /// <summary>
        /// This file name starts with icons_ rather than icon_, and the constant mirrors that as
        /// kIcons, so it does not sit among the kIcon names in an alphabetical search.
        /// </summary>
        public const string kIconsCancelBacker = "Menus/images/common/icons_cancel_backer.png";
        public const string kIconArrowPurple = "Menus/images/common/icon_arrow_purple.png";
        public const string kIconCheckmarkGreen = "Menus/images/common/icon_checkmark_green.png";
        /// <summary>
        /// Black and white variants of one icon. Each constant copies its file name's spelling
        /// letter for letter, as every name in this class does.
        /// </summary>
        public const string kIconFfBlack = "Menus/images/common/icon_ff_black.png";
        public const string kIconFfWihte = "Menus/images/common/icon_ff_wihte.png";
        /// <summary>
        /// Ascend and descend are the two sort-direction states of one filter icon, so a caller
        /// toggling the order swaps between these two paths.
        /// </summary>
        public const string kIconFilterAscend = "Menus/images/common/icon_filter_ascend.png";
        public const string kIconFilterDescend = "Menus/images/common/icon_filter_descend.png";
        public const string kIconFreemiumPlus = "Menus/images/common/icon_freemium_plus.png";
        public const string kIconGearDonation = "Menus/images/common/icon_gear_donation.png";
        public const string kIconGuildRaids = "Menus/images/common/icon_guild_raids.png";
        public const string kIconGuildShop = "Menus/images/common/icon_guild_shop.png";
        public const string kIconLeaderboards = "Menus/images/common/icon_leaderboards.png";
        public const string kIconMfSharing = "Menus/images/common/icon_mf_sharing.png";
        public const string kIconPvpShop = "Menus/images/common/icon_pvp_shop.png";
        /// <summary>
        /// Grey and white variants of the skip icon. kSkipUiBacker and kSkipUiBackerWhite further
        /// down are the matching backer pair, again with the plain name for the default and a
        /// suffix for the variant.
        /// </summary>
        public const string kIconSkipGrey = "Menus/images/common/icon_skip_grey.png";
        public const string kIconSkipWhite = "Menus/images/common/icon_skip_white.png";
        public const string kIconStats = "Menus/images/common/icon_stats.png";
        public const string kIconSynergy = "Menus/images/common/icon_synergy.png";
        /// <summary>
        /// The theme icons come in pairs: a "large" image and a "large_black" image for each theme.
        /// This gives castle, city, minifigs, pelrenor, pirate and space, six themes and twelve
        /// entries. Adding a theme without both variants leaves the pair incomplete for any caller
        /// that picks between them.
        /// </summary>
        public const string kIconThemeCastleLarge = "Menus/images/common/icon_theme_castle_large.png";
        public const string kIconThemeCastleLargeBlack = "Menus/images/common/icon_theme_castle_large_black.png";
        public const string kIconThemeCityLarge = "Menus/images/common/icon_theme_city_large.png";
        public const string kIconThemeCityLargeBlack = "Menus/images/common/icon_theme_city_large_black.png";
        public const string kIconThemeMinifigsLarge = "Menus/images/common/icon_theme_minifigs_large.png";
        public const string kIconThemeMinifigsLargeBlack = "Menus/images/common/icon_theme_minifigs_large_black.png";
        public const string kIconThemePelrenorLarge = "Menus/images/common/icon_theme_pelrenor_large.png";
        public const string kIconThemePelrenorLargeBlack = "Menus/images/common/icon_theme_pelrenor_large_black.png";
        public const string kIconThemePirateLarge = "Menus/images/common/icon_theme_pirate_large.png";
        public const string kIconThemePirateLargeBlack = "Menus/images/common/icon_theme_pirate_large_black.png";
        public const string kIconThemeSpaceLarge = "Menus/images/common/icon_theme_space_large.png";
        public const string kIconThemeSpaceLargeBlack = "Menus/images/common/icon_theme_space_large_black.png";
        public const string kIconTriviaBio = "Menus/images/common/icon_trivia_bio.png";
        public const string kIconUnlockGold = "Menus/images/common/icon_unlock_gold.png";
        public const string kItemBackerGreen = "Menus/images/common/item_backer_green.png";
        public const string kLeaderboardBackerDocked = "Menus/images/common/leaderboard_backer_docked.png";
        public const string kLoadingRadialYellow = "Menus/images/common/loading_radial_yellow.png";
        public const string kLogoColorSelectSquare = "Menus/images/common/logo_color_select_square.png";
        public const string kLoopBacker = "Menus/images/common/loop_backer.png";
        public const string kLoopIcon = "Menus/images/common/loop_icon.png";
        /// <summary>
        /// Blue and green backers share the mfs_backer_ prefix. Only these two colours exist, so a
        /// caller choosing by colour has exactly two paths to pick from.
        /// </summary>
        public const string kMfsBackerBlue = "Menus/images/common/mfs_backer_blue.png";
        public const string kMfsBackerGreen = "Menus/images/common/mfs_backer_green.png";
        /// <summary>
        /// These four circles live in the common folder. Notifications.kNotificationCircle is a
        /// different file in the notifications folder, so the two sets share no paths even though
        /// the names look alike.
        /// </summary>
        public const string kNotificationCircleFinder = "Menus/images/common/notification_circle_finder.png";
        public const string kNotificationCircleGreen = "Menus/images/common/notification_circle_green.png";
        public const string kNotificationCircleRed = "Menus/images/common/notification_circle_red.png";
        public const string kNotificationCircleShop = "Menus/images/common/notification_circle_shop.png";
        /// <summary>
        /// The medium progress bar is one back image plus two fill colours, green and purple. No
        /// combined image exists, so any bar that shows both its back and a fill uses two paths.
        /// </summary>
        public const string kProgBarMedBack = "Menus/images/common/prog_bar_med_back.png";
        public const string kProgBarMedGreen = "Menus/images/common/prog_bar_med_green.png";
        public const string kProgBarMedPurple = "Menus/images/common/prog_bar_med_purple.png";
        public const string kSkipUiBacker = "Menus/images/common/skip_ui_backer.png";
        public const string kSkipUiBackerWhite = "Menus/images/common/skip_ui_backer_white.png";
        /// <summary>
        /// Ten tag backers: six named roles (attacker, builder, explorer, healer, support, tank),
        /// three theme forms (theme, themecross, themesub) and one colour (yellow). A role with no
        /// entry here has no tag backer path.
        /// </summary>
        public const string kTagBackerAttacker = "Menus/images/common/tag_backer_attacker.png";
        public const string kTagBackerBuilder = "Menus/images/common/tag_backer_builder.png";
        public const string kTagBackerExplorer = "Menus/images/common/tag_backer_explorer.png";
        public const string kTagBackerHealer = "Menus/images/common/tag_backer_healer.png";
        public const string kTagBackerSupport = "Menus/images/common/tag_backer_support.png";
        public const string kTagBackerTank = "Menus/images/common/tag_backer_tank.png";
        public const string kTagBackerTheme = "Menus/images/common/tag_backer_theme.png";
        public const string kTagBackerThemecross = "Menus/images/common/tag_backer_themecross.png";
        public const string kTagBackerThemesub = "Menus/images/common/tag_backer_themesub.png";
        public const string kTagBackerYellow = "Menus/images/common/tag_backer_yellow.png";
        /// <summary>
        /// Title backers come in five colours: blue, green, grey, pink and yellow. The gear tier
        /// set below uses gold instead of yellow, so one colour key cannot index both sets.
        /// </summary>
        public const string kTitleBackerBlue = "Menus/images/common/title_backer_blue.png";
        public const string kTitleBackerGreen = "Menus/images/common/title_backer_green.png";
        public const string kTitleBackerGrey = "Menus/images/common/title_backer_grey.png";
        public const string kTitleBackerPink = "Menus/images/common/title_backer_pink.png";
        public const string kTitleBackerYellow = "Menus/images/common/title_backer_yellow.png";
        public const string kUiBackerSemitransRounded = "Menus/images/common/ui_backer_semitrans_rounded.png";
        public const string kUiDropdownBackerSelected = "Menus/images/common/ui_dropdown_backer_selected.png";
        /// <summary>
        /// Gear tier images form a 5 by 3 grid: blue, gold, green, grey and pink, each with steps
        /// 01 to 03, fifteen constants in all. The step stays two digits in both path and name,
        /// e.g. gold step 2 is ui_gear_tier_gold_02.png and kUiGearTierGold02. A fourth step needs
        /// a new entry for each of the five colours.
        /// </summary>
        public const string kUiGearTierBlue01 = "Menus/images/common/ui_gear_tier_blue_01.png";
        public const string kUiGearTierBlue02 = "Menus/images/common/ui_gear_tier_blue_02.png";
        public const string kUiGearTierBlue03 = "Menus/images/common/ui_gear_tier_blue_03.png";
        public const string kUiGearTierGold01 = "Menus/images/common/ui_gear_tier_gold_01.png";
        public const string kUiGearTierGold02 = "Menus/images/common/ui_gear_tier_gold_02.png";
        public const string kUiGearTierGold03 = "Menus/images/common/ui_gear_tier_gold_03.png";
        public const string kUiGearTierGreen01 = "Menus/images/common/ui_gear_tier_green_01.png";
        public const string kUiGearTierGreen02 = "Menus/images/common/ui_gear_tier_green_02.png";
        public const string kUiGearTierGreen03 = "Menus/images/common/ui_gear_tier_green_03.png";
        public const string kUiGearTierGrey01 = "Menus/images/common/ui_gear_tier_grey_01.png";
        public const string kUiGearTierGrey02 = "Menus/images/common/ui_gear_tier_grey_02.png";
        public const string kUiGearTierGrey03 = "Menus/images/common/ui_gear_tier_grey_03.png";
        public const string kUiGearTierPink01 = "Menus/images/common/ui_gear_tier_pink_01.png";
        public const string kUiGearTierPink02 = "Menus/images/common/ui_gear_tier_pink_02.png";
        public const string kUiGearTierPink03 = "Menus/images/common/ui_gear_tier_pink_03.png";
        /// <summary>
        /// Circle backers use the same five colours as the gear tiers, with one image per colour
        /// and no numbered steps. A colour picked for a tier therefore also names a circle backer,
        /// e.g. pink gives kUiGearTierPink01 to kUiGearTierPink03 and kUiItemBackerCirclePink.
        /// </summary>
        public const string kUiItemBackerCircleBlue = "Menus/images/common/ui_item_backer_circle_blue.png";
        public const string kUiItemBackerCircleGold = "Menus/images/common/ui_item_backer_circle_gold.png";
        public const string kUiItemBackerCircleGreen = "Menus/images/common/ui_item_backer_circle_green.png";
        public const string kUiItemBackerCircleGrey = "Menus/images/common/ui_item_backer_circle_grey.png";
        public const string kUiItemBackerCirclePink = "Menus/images/common/ui_item_backer_circle_pink.png";
        public const string kUiScrollbarLightPurple = "Menus/images/common/ui_scrollbar_light_purple.png";
        /// <summary>
        /// Dark and green text backers end the class. New common images follow the same rule: k
        /// plus the file name in PascalCase, with the path under Menus/images/common/.
        /// </summary>
        public const string kUiTextBackerDark = "Menus/images/common/ui_text_backer_dark.png";
        public const string kUiTextBackerGreen = "Menus/images/common/ui_text_backer_green.png";
    }
}
