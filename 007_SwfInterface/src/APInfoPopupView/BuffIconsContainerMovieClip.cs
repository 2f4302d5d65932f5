/*
 * Movie-clip subclass from the popup SWF that exposes four ModifiersMovieClip fields, Buff1 to
 * Buff4.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class BuffIconsContainerMovieClip : SwfMovieClip
	{
		public ModifiersMovieClip Buff1;

		public ModifiersMovieClip Buff2;

		public ModifiersMovieClip Buff3;

		public ModifiersMovieClip Buff4;
	}
}
