using UserInterface;

namespace SwfInterface.LoginCalendar
{
    /// <summary>
    /// A goal tile carries both the streak label and a hidden day label.
    /// </summary>
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class GoalDayContainer : SwfMovieClip
	{
		/// <summary>
		/// This is the same field name and type as in DayContainer.
		/// </summary>
		public StreakTextField TF;
        public DayTextField DayTF;// This is hidden on goal cards, providing a reference to the wrapped variable
    }
}
