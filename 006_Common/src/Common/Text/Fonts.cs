/*
 * Font resource names for each text role. kFloatingText is an alias and tracks kButtons.
 */
namespace Common.Text {
    public static class Fonts {
        public const string kTitle = "MouseMemoirs-Regular";
        public const string kSubtitle = "Montserrat-SemiBold";
        public const string kButtons = "LuckiestGuy-Regular";
        public const string kRegular = "Montserrat-Regular";
        public const string kBold = "Montserrat-Bold";
        public const string kFloatingText = kButtons;
    }
}
