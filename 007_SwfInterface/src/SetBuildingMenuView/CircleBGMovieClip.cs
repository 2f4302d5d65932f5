/*
 * Declares an empty serializable movie-clip type tagged with the SetBuilding.swf asset path.
 */
using System;
using UserInterface;

namespace SwfInterface.SetBuildingMenuView
{
	[SwfAsset("Flash/SetBuilding.swf")]
	[Serializable]
	public class CircleBGMovieClip : global::SwfInterface.SwfMovieClip
	{
	}
}
