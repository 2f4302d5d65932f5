/*
 * SwfCheckBox with On and Off clips, which ItemSelector uses twice.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class FilterCheckBox : SwfCheckBox
	{
		public FilterOn On;

		public FilterOff Off;
	}
}
