using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The [PH] Next Reward On [PH] [PH]
    //e.g.		   gift for day 31 aug 2013"
	public class MonthDescrptionTextField : SwfTextfield
	{
	}
}
