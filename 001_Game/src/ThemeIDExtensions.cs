/*
 * Builds asset paths and a localization key from a ThemeID's enum name. A member named X gives
 * icon_theme_x_large.png for its image and the key ENTRY.THEME_X.
 */
using GL = Game.Localization;

namespace Game
{
    public static class ThemeIDExtensions
    {
        public static string GetImage(this ThemeID themeID)
        {
            return $"Menus/images/common/icon_theme_{themeID.ToString().ToLower()}_large.png";
        }

        public static string GetLoc(this ThemeID themeID)
        {
            // This returns the key string itself, not localized text.
            return $"ENTRY.THEME_{themeID.ToString().ToUpper()}";
        }

        public static string GetIconBackerImage(this ThemeID themeID)
        {
            return $"Menus/images/sets/setIcons/set_shard_{ themeID.ToString().ToLower()}_BG.png"; ;
        }
    }
}
