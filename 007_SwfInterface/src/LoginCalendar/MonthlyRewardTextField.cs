using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The [PH Numer Identifying The Day Of The Month] of [PH] labot Days
    //e.g.		   9 of 31 days"
	public class MonthlyRewardTextField : SwfTextfield
	{
	}
}
