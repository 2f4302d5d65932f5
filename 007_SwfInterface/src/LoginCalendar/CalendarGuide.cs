using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //The Hint Is In The Name.
    //This Is A Class Wrapper For A Movieclip Instance
	public class CalendarGuide : SwfMovieClip
	{
	}
}
