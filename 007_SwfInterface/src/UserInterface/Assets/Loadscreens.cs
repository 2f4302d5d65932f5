/*
 * Holds const paths to the images under Menus/images/loadscreens/. Two entries end in .jpg rather
 * than .png, so a caller cannot rebuild a path by adding .png to a name.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Generated class containing paths to all images in the Loadscreens folder.
    /// </summary>
    public static class Loadscreens
    {
        public const string kIxtarexLogo = "Menus/images/loadscreens/ixtarexLogo.png";
        public const string kHomeLoadscreen = "Menus/images/loadscreens/home_loadscreen.png";
        public const string kLegoLogo = "Menus/images/loadscreens/legoLogo.png";
        /// <summary>
        /// Left and right android images are two separate .jpg files, so showing both takes both
        /// constants.
        /// </summary>
        public const string kLegoLogoAndroidLeft = "Menus/images/loadscreens/lego_logo_android_left.jpg";
        public const string kLegoLogoAndroidRight = "Menus/images/loadscreens/lego_logo_android_right.jpg";
        public const string kRocketSpinner = "Menus/images/loadscreens/rocket_spinner.png";
        public const string kSplashLandscape = "Menus/images/loadscreens/splash_landscape.png";
    }
}
