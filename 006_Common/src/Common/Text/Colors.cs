/*
 * Named text colours in the 0xRRGGBB layout that ColorUtils.Color32FromRGB unpacks. Alpha is
 * supplied separately at conversion time.
 */
namespace Common.Text {
    public static class Colors {
        public const uint kWhite = 0xffffff;
        public const uint kDarkNavy = 0x292C44;
        /// <summary>
        /// Leading zeros are dropped, so this is 0x0071BC: red 0, green 0x71, blue 0xBC.
        /// </summary>
        public const uint kDarkBlue = 0x71BC;
        public const uint kLightBlue = 0x249FEA;
        public const uint kOrange = 0xF28400;
        public const uint kPurple = 0xB836BF;
        public const uint kDarkPurple = 0x9D13A8;
        public const uint kGreen = 0x39B54A;
        public const uint kBlack = 0x000000;
        public const uint kLightTeal = 0xD6F8FF;
        public const uint kMedTeal = 0x6DB1C2;
        public const uint kBrightTeal = 0x8BF3EF;
        public const uint kRed = 0xFF4E00;
        public const uint kLime = 0xBBF500;
        /// <summary>
        /// An alias, so changing kLightTeal also changes disabled text.
        /// </summary>
        public const uint kDisabledText = kLightTeal;

        // Action Phase HUD 
        public const uint kAPYellowStroke = 0xEE8E00;
        public const uint kAPRedStroke = 0xC90000;
        public const uint kAPGreenStroke = 0x0CB000;
        public const uint kAPBlueStroke = 0x0073A9;

        // Greys
        public const uint kLightGrey = 0xC8C8E1;
        public const uint kDarkGrey = 0x796F90;

        // Gold
        public const uint kGold = 0xF0C350;
        /// <summary>
        /// An alias for kGold, so the two always match.
        /// </summary>
        public const uint kYellow = kGold;

        // MinifigSets
        public const uint kShardsReady = 0x14002D;
        public const uint kShardsProgress = 0xB996CD;
        public const uint kSetTitleLocked = 0xB4B4D3;
        public const uint kAssembleReady = 0xD0FD1E;

        // Gacha
        public const uint kGearTierBlue = 0x626EFF;
        public const uint kGearTierGreen = 0x51BA44;
        public const uint kGearTierPink = 0xEC35D1;
        public const uint kGearTierYellow = 0xFFDD03;
        /// <summary>
        /// A static array rather than a const, so its elements can be changed at runtime. Its order
        /// is blue, green, pink, yellow.
        /// </summary>
        public static uint[] kGearTierColors = new uint[] { kGearTierBlue, kGearTierGreen, kGearTierPink, kGearTierYellow };
    }
}
