using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The Day Field
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class DayTextField : SwfTextfield
	{
	}
}
