/*
 * Movie clip bound to the debug menu SWF, holding two public text-field children.
 */
using UserInterface;

namespace SwfInterface.APDebugMenu
{
	[SwfAsset("Flash/APDebugMenu.swf")]
	public class StatsListEntry : SwfMovieClip
	{
		public EntryTitleTextField Amount;
		public EntryAmountTextField Title;
	}
}
