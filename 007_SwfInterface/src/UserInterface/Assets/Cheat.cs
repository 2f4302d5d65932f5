/*
 * Holds relative paths to four .png images under Menus/images/cheat/: an arrow, a close button and
 * two checkbox states.
 */
namespace UserInterface.Assets
{
    public static class Cheat
    {
	    public const string kArrow = "Menus/images/cheat/arrow.png";
		public const string kBtnCheatClose = "Menus/images/cheat/btn_cheat_close.png";
		public const string kCheckboxOff = "Menus/images/cheat/checkbox_off.png";
		public const string kCheckboxOn = "Menus/images/cheat/checkbox_on.png";
    }
}
