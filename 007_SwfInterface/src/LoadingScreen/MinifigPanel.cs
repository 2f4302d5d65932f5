/*
 * Movie clip bound to the loading screen SWF, holding one text-field child.
 */
using UserInterface;

namespace SwfInterface.LoadingScreen
{
	[SwfAsset("Flash/LoadingScreen.swf")]
	public class MinifigPanel : SwfMovieClip
	{
		public UpgradeMinifigsTextField TF;
	}
}
