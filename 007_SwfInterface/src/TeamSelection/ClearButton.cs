/*
 * SwfButtonSimple exposing one ClearTextField child as TF.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class ClearButton : SwfButtonSimple
	{
		public ClearTextField TF;
	}
}
