using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The Month Year Header
    //e.g.		   August 2013
	public class MonthTitleTextField : SwfTextfield
	{
	}
}
