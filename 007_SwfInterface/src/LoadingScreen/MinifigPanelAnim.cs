/*
 * Movie clip bound to the loading screen SWF, wrapping one MinifigPanel child.
 */
using UserInterface;

namespace SwfInterface.LoadingScreen
{
	[SwfAsset("Flash/LoadingScreen.swf")]
	public class MinifigPanelAnim : SwfMovieClip
	{
		public MinifigPanel Panel;
	}
}
