/*
 * Names the images under Menus/images/notifications/ as const string paths. File names mix
 * camelCase and underscores, while the constants flatten both into one PascalCase name, so a path
 * cannot be rebuilt from its constant name. For example, kNotificationBrickBlue maps to
 * notificationBrick_blue.png and kNotificationLargeStripGreen to
 * notification_largeStrip_green.png. Most of the images come in colour or size sets, and none are
 * combined here.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Generated class containing paths to all images in the Notifications folder.
    /// </summary>
    public static class Notifications
    {
        public const string kBackerUrgent = "Menus/images/notifications/backer_urgent.png";
        /// <summary>
        /// brick_shapeBurst keeps its inner capital in the path, and a case-sensitive lookup needs
        /// that exact string.
        /// </summary>
        public const string kBrickShapeBurst = "Menus/images/notifications/brick_shapeBurst.png";
        /// <summary>
        /// Dialogue bubble backers come in three forms: basic, no_arrow and with_title. The
        /// checkmark and yellow_dots images that follow are separate files, not backers.
        /// </summary>
        public const string kDialogueBubbleBackerBasic = "Menus/images/notifications/dialogue_bubble_backer_basic.png";
        public const string kDialogueBubbleBackerNoArrow = "Menus/images/notifications/dialogue_bubble_backer_no_arrow.png";
        public const string kDialogueBubbleBackerWithTitle = "Menus/images/notifications/dialogue_bubble_backer_with_title.png";
        public const string kDialogueBubbleCheckmark = "Menus/images/notifications/dialogue_bubble_checkmark.png";
        public const string kDialogueBubbleYellowDots = "Menus/images/notifications/dialogue_bubble_yellow_dots.png";
        public const string kDialogueGenericLarge = "Menus/images/notifications/dialogue_generic_large.png";
        public const string kIconDialogueRedBrick = "Menus/images/notifications/icon_dialogue_red_brick.png";
        public const string kIconEvent = "Menus/images/notifications/icon_event.png";
        public const string kIconExclamationPopUps = "Menus/images/notifications/icon_exclamation_pop_ups.png";
        public const string kIconHealth = "Menus/images/notifications/icon_health.png";
        public const string kIconHint = "Menus/images/notifications/icon_hint.png";
        /// <summary>
        /// The alert dialogue icon has a plain form and two variants, dots and exclamation, each in
        /// its own file.
        /// </summary>
        public const string kIconMfAlertDialogue = "Menus/images/notifications/icon_mf_alert_dialogue.png";
        public const string kIconMfAlertDialogueDots = "Menus/images/notifications/icon_mf_alert_dialogue_dots.png";
        public const string kIconMfAlertDialogueExclamation = "Menus/images/notifications/icon_mf_alert_dialogue_exclamation.png";
        public const string kIconSetNoMfsAssigned = "Menus/images/notifications/icon_set_no_mfs_assigned.png";
        /// <summary>
        /// Bricks come in blue and red, each in a normal and a _large size, four constants in all.
        /// </summary>
        public const string kNotificationBrickBlue = "Menus/images/notifications/notificationBrick_blue.png";
        public const string kNotificationBrickBlueLarge = "Menus/images/notifications/notificationBrick_blue_large.png";
        public const string kNotificationBrickRed = "Menus/images/notifications/notificationBrick_red.png";
        public const string kNotificationBrickRedLarge = "Menus/images/notifications/notificationBrick_red_large.png";
        public const string kNotificationCircle = "Menus/images/notifications/notificationCircle.png";
        /// <summary>
        /// Strip images pair a back and a front for each of green and red. The large strips repeat
        /// the pattern with largeStrip in the file name, giving eight constants in all.
        /// </summary>
        public const string kNotificationStripBackGreen = "Menus/images/notifications/notificationStripBack_green.png";
        public const string kNotificationStripBackRed = "Menus/images/notifications/notificationStripBack_red.png";
        public const string kNotificationStripGreen = "Menus/images/notifications/notificationStrip_green.png";
        public const string kNotificationStripRed = "Menus/images/notifications/notificationStrip_red.png";
        public const string kNotificationLargeStripBackGreen = "Menus/images/notifications/notification_largeStripBack_green.png";
        public const string kNotificationLargeStripBackRed = "Menus/images/notifications/notification_largeStripBack_red.png";
        public const string kNotificationLargeStripGreen = "Menus/images/notifications/notification_largeStrip_green.png";
        public const string kNotificationLargeStripRed = "Menus/images/notifications/notification_largeStrip_red.png";
        /// <summary>
        /// The large shelf strip comes in blue and red plus a colourless shadow image. Its colours
        /// differ from the green and red of the strips above.
        /// </summary>
        public const string kNotificationShelfLargeStripBlue = "Menus/images/notifications/notification_shelf_large_strip_blue.png";
        public const string kNotificationShelfLargeStripRed = "Menus/images/notifications/notification_shelf_large_strip_red.png";
        public const string kNotificationShelfLargeStripShadow = "Menus/images/notifications/notification_shelf_large_strip_shadow.png";
        /// <summary>
        /// Four notifier images: two colours, blue and red, and two symbols, check and clock.
        /// </summary>
        public const string kNotifierBlue = "Menus/images/notifications/notifier_blue.png";
        public const string kNotifierCheck = "Menus/images/notifications/notifier_check.png";
        public const string kNotifierClock = "Menus/images/notifications/notifier_clock.png";
        public const string kNotifierRed = "Menus/images/notifications/notifier_red.png";
        /// <summary>
        /// Generic and hint pop-ups, each a single _full image, end the class.
        /// </summary>
        public const string kPopUpGenericFull = "Menus/images/notifications/pop_up_generic_full.png";
        public const string kPopUpHintFull = "Menus/images/notifications/pop_up_hint_full.png";
    }
}
