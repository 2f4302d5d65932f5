/*
 * Movie-clip subclass from the popup SWF that exposes three typed text fields, a
 * TurnBackerIconMovieClip and an AbilityPlaceholder.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class BuffItemMovieClip : SwfMovieClip
	{
		public TitleTextField TitleTF;

		public ModifierTypeTextField ModTypeTF;

		public MainTextField MessageTF;

		public TurnBackerIconMovieClip TurnBacker;

		public AbilityPlaceholder Buff;
	}
}
