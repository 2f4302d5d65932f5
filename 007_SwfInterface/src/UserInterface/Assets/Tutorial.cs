/*
 * Holds the relative paths of three numbered slide images in Menus/images/tutorial as compile-time
 * string constants.
 */
namespace UserInterface.Assets
{
	public static class Tutorial
	{
		public const string kFtueCtaSlide01 = "Menus/images/tutorial/ftue_cta_slide_01.png";
		public const string kFtueCtaSlide02 = "Menus/images/tutorial/ftue_cta_slide_02.png";
		public const string kFtueCtaSlide03 = "Menus/images/tutorial/ftue_cta_slide_03.png";
	}
}
