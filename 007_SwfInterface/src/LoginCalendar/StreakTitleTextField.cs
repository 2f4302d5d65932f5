using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Textfield Wrapper For The Streak Title Header
    //e.g.    An Exciting Reward For Streak Login days 1 Through 11
	public class StreakTitleTextField : SwfTextfield
	{
	}
}
