using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// Instance Features
	/// 
	/// SortTypeTF
	/// 
	/// Usage
	/// 
	/// Usage WIth GenericCheckBox.cs
	/// The States Of This Properly Named Movieclip Need To Be Consistent For Reusability
	/// </summary>
	public class CheckBoxOnState : SwfMovieClip
	{
		/// <summary>
		/// The name must match CheckBoxOffState so that the two state clips stay interchangeable.
		/// </summary>
		public CheckBoxTextField SortTypeTF;
	}
}
