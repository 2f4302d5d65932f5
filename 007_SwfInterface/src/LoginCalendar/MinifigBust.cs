using UserInterface;

namespace SwfInterface.LoginCalendar
{
	/// A Temp Wrapper For Displaying Minifig Assets
	public class MinifigBust : SwfMovieClip
	{
	}
}
