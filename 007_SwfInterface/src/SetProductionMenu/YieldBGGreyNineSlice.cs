/*
 * Declares an empty serializable nine-slice type tagged with the SetProductionMenu.swf asset path.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[SwfAsset("Flash/SetProductionMenu.swf")]
	[Serializable]
	public class YieldBGGreyNineSlice : SwfNineSlice
	{
	}
}
