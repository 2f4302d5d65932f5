using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// 
	/// Instance Features
	/// 
	/// TF
	/// 
	/// Usage
	/// 
	/// This Is The Wrapper Class For Text On The FilterTab Button
	/// </summary>
	public class DropdownFilterSmallButton : SwfButtonSimple
	{
		/// <summary>
		/// This button uses the short right-aligned filter text type.
		/// </summary>
		public FilterRightShortTextField TF;
	}
}
