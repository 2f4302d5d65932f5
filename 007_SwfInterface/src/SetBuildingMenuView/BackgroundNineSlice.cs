/*
 * Declares two empty serializable nine-slice subclasses, each tagged with the SetBuilding.swf
 * asset path and adding no members.
 */
using System;
using UserInterface;

namespace SwfInterface.SetBuildingMenuView
{
	[SwfAsset("Flash/SetBuilding.swf")]
	[Serializable]
	public class BackgroundNineSlice : global::SwfInterface.SwfNineSlice
	{
	}

	[global::UserInterface.SwfAsset("Flash/SetBuilding.swf")]
	[global::System.Serializable]
	public class HeaderNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
