/*
 * Defines the root menu view for the SetBuilding.swf asset by extending MenuView with typed public
 * fields. These hold three reward icon containers, a stat icon container, a title text field, the
 * bottom container and an alignment bounds clip. Three of the fields share one type, so only their
 * names tell them apart.
 */
using System;
using UserInterface;

namespace SwfInterface.SetBuildingMenuView
{
	[SwfAsset("Flash/SetBuilding.swf")]
	[Serializable]
	public class SwfSetBuildingMenuView : MenuView
	{
		public global::SwfInterface.SetBuildingMenuView.CurrencyIconContainerMovieClip Reward0;
		public SwfInterface.SetBuildingMenuView.CurrencyIconContainerMovieClip Reward1;
		public SwfInterface.SetBuildingMenuView.CurrencyIconContainerMovieClip Reward2;
		public SwfInterface.SetBuildingMenuView.StatIconContainerMovieClip StatIconContainer;
		public SwfInterface.SetBuildingMenuView.TitleTextField TitleTF;
		public SwfInterface.SetBuildingMenuView.BottomContainerMovieClip BottomContainer;
		public SwfInterface.SetBuildingMenuView.BoundsMovieClip AlignBounds;
	}
}
