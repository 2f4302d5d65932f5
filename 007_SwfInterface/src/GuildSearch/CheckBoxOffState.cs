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
    /// </summary>
	public class CheckBoxOffState : SwfMovieClip
	{
		/// <summary>
		/// The off state has the same field name as the on state, so either state clip can be
		/// handled alike.
		/// </summary>
		public CheckBoxTextField SortTypeTF;
	}
}
