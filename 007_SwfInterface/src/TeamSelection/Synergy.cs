/*
 * Movie clip wrapping one SynergyTextField as TF, held as SelectedMinifigView's Synergy.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class Synergy : SwfMovieClip
	{
		public SynergyTextField TF;
	}
}
