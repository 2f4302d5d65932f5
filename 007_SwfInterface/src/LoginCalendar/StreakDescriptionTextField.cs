using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The Streak Description Header
    //e.g.    11 Day Daily Login Streak
	public class StreakDescriptionTextField : SwfTextfield
	{
	}
}
