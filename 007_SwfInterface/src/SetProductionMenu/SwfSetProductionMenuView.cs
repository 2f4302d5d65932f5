/*
 * Defines the root menu view for SetProductionMenu.swf by extending MenuView with typed public
 * fields. These hold the bottom and yield containers, a zoom button, a title field and two bounds
 * clips that share one type.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[SwfAsset("Flash/SetProductionMenu.swf")]
	[Serializable]
	public class SwfSetProductionMenuView : MenuView
	{
		public BottomContainerMovieClip BottomContainer;

		public YieldContainerMovieClip YieldContainer;

		public ZoomButton mMagnifyButton;

		public TitleTextField TitleText;

		public BoundsMovieClip AssignmentBounds;

		public BoundsMovieClip AlignBounds;
	}
}
