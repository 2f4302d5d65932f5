/*
 * Declares an empty serializable movie-clip type tagged with the SetProductionMenu.swf asset path.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[SwfAsset("Flash/SetProductionMenu.swf")]
	[Serializable]
	public class AddMFMatchingBorderMovieClip : global::SwfInterface.SwfMovieClip
	{
	}
}
