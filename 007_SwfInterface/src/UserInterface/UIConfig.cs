/*
 * Holds UI-wide overlay and default animation constants, plus a mutable profile string with a
 * fixed default.
 */
namespace UserInterface
{
    public static class UIConfig
    {
        public const uint kOverlayColor = 0x00292C44;
        public const float kOverlayAlpha = 0.95f;
        public const uint kDefaultAnimationDurationMS = 300;
        public static string DLCProfile { get; set; } = "lowend_1gb";
    }
}
