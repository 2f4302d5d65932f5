/*
 * Declares an empty serializable SwfNineSlice subclass tagged with the SetBuilding.swf asset path.
 */
using System;
using UserInterface;

namespace SwfInterface.SetBuildingMenuView
{
	[SwfAsset("Flash/SetBuilding.swf")]
	[Serializable]
	public class BorderNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
