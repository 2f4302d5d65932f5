using Common;

namespace Game
{
    public static class LanguagesExtensions
    {
        /// <summary>
        /// Only English has a mapping. Other languages log an error and return an empty string.
        /// </summary>
        public static string GetLoc(this Languages language)
        {
            switch (language)
            {
                case Languages.English: return Localization.ENTRY.LANGUAGE_EN;
                default:
                    LogUtils.Error($"{nameof(Languages)} does not contain a valid localization string for this ID of {language}");
                    break;
            }
            return string.Empty;
        }

        public static string GetIconPath(this Languages language)
        {
            // The icon file name uses the lower-cased enum name, for example English gives
            // icon_language_flag_english.png.
            string languageModifier = language.ToString().ToLower();

            return $"Menus/images/common/icon_language_flag_{languageModifier}.png";
        }
    }
}
