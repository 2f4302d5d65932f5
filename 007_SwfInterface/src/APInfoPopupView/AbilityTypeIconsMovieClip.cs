/*
 * Empty movie-clip subclass tagged with the same popup SWF asset path.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class AbilityTypeIconsMovieClip : SwfMovieClip
	{
	}
}
