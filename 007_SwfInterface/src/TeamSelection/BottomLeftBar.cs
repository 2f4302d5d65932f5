/*
 * Movie clip exposing a single ClearButton through its ClearBtn field.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class BottomLeftBar : SwfMovieClip
	{
		public ClearButton ClearBtn;
	}
}
