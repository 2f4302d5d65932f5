/*
 * Holds relative image paths for the quest screens as compile-time string constants, so callers
 * can name a quest image by its field instead of repeating the path text.
 */
namespace UserInterface.Assets
{
    public static class Quests
    {
        public const string kBorderQuestScreensYellowRounded = "Menus/images/quests/border_quest_screens_yellow_rounded.png";
        public const string kIconBossSkull = "Menus/images/quests/icon_boss_skull.png";
        /// <summary>
        /// The three marker backdrops differ only in the colour word at the end of the file name,
        /// which is camel case here while the neighbouring files use underscores.
        /// </summary>
        public const string kQuestMarkerBackdropBlue = "Menus/images/quests/questMarkerBackdropBlue.png";
        public const string kQuestMarkerBackdropGreen = "Menus/images/quests/questMarkerBackdropGreen.png";
        public const string kQuestMarkerBackdropRed = "Menus/images/quests/questMarkerBackdropRed.png";
        public const string kQuestSelectorSelected = "Menus/images/quests/quest_selector_selected.png";
    }
}
