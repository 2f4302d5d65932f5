/*
 * Point sizes for title, regular and floating text.
 */
namespace Common.Text {
    public static class FontSizes {
        public const int kTitle = 36;
        public const int kRegular = 18;
        public const int kFloatingText = 48;
    }
}
