using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The Day For Na **Non Goal** Tile
    //Do Not Confuse This With The Day Label On Next Goal Tiles!!!
    //In This Case This Refers To The Tiles That Can Be Collect Daily
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class StreakTextField : SwfTextfield
	{
	}
}
