/*
 * Movie-clip subclass from the popup SWF that exposes one CounterTextField, TurnTF.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class TurnBackerIconMovieClip : SwfMovieClip
	{
		public CounterTextField TurnTF;
	}
}
