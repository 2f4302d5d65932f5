/*
 * Movie-clip subclass from the popup SWF that exposes two text fields, a CounterBGMovieClip and an
 * AbilityPlaceholder.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class ModifiersMovieClip : SwfMovieClip
	{
		public ModifierTextField ModifierTF;

		public CounterTextField CounterTF;

		public CounterBGMovieClip CounterBG;

		public AbilityPlaceholder Placeholder;
	}
}
