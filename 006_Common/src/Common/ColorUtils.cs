/*
 * Colour helpers: unpacking a packed 24-bit RGB integer and blending two colours channel by
 * channel.
 */
using Ixtarex.Engine;

namespace Common {
    public static class ColorUtils {
        public static Color32 Color32FromRGB(uint rgb, byte alpha = 255) {
            // For 0x249FEA this gives r=0x24, g=0x9F and b=0xEA. Bits above the low 24 are masked
            // off.
            byte r = (byte)((rgb & 0xff0000) >> 0x10);
            byte g = (byte)((rgb & 0xff00) >> 0x8);
            byte b = (byte)(rgb & 0xff);
            return new Color32(r, g, b, alpha);
        }

        /// <summary>
        /// Blends all four channels, alpha included, with the same factor c.
        /// </summary>
        public static Color Lerp(Color a, Color b, float c) => new Color(
            GameMath.Lerp(a.R, b.R, c),
            GameMath.Lerp(a.G, b.G, c),
            GameMath.Lerp(a.B, b.B, c),
            GameMath.Lerp(a.A, b.A, c)
        );
    }
}
