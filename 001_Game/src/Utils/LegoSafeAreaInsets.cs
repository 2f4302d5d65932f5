/*
 * A mutable struct copying the platform's four safe-area sides, so GetInsets can overwrite single
 * sides on its own copy.
 */
namespace Game.Utils
{
    public struct LegoSafeAreaInsets
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }

        public LegoSafeAreaInsets(Ixtarex.Engine.PlatformInfo.SafeAreaInsets insets)
        {
            Top = insets.Top;
            Bottom = insets.Bottom;
            Left = insets.Left;
            Right = insets.Right;
        }
    }
}
