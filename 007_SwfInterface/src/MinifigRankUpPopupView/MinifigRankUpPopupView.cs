/*
 * Declares green and pressed-green button nine-slices in a namespace of their own. Both are tagged
 * with the same SWF path as the minifig rank-up view.
 */
using UserInterface;
using SwfMinifigRankUpPopupView = global::SwfInterface.MinifigRankUpPopupView;

namespace SwfInterface.MinifigRankUpPopupView
{
	// SWF Asset File Name : MinifigRankUp.swf
	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class ButtonGreenNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class ButtonGreenPressNineSlice : SwfNineSlice
	{
	}
}
