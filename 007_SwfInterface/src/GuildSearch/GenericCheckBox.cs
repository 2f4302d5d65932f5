using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// 
	/// Instance Features
	/// 
	/// On
	/// Off
	/// 
	/// Usage
	/// 
	/// Base Class For All Checkboxes Inside The FilterOverlay
	/// </summary>
	public class GenericCheckBox : SwfCheckBox
	{
		/// <summary>
		/// Each checkbox holds separate on and off clips, and both carry a SortTypeTF label.
		/// </summary>
		public CheckBoxOnState On;
		public CheckBoxOffState Off;
	}
}
