/*
 * Declares an empty serializable nine-slice type tagged with the SetBuilding.swf asset path.
 */
using System;
using UserInterface;

namespace SwfInterface.SetBuildingMenuView
{
	[SwfAsset("Flash/SetBuilding.swf")]
	[Serializable]
	public class SubTitleBackerNineSlice : SwfNineSlice
	{
	}
}
