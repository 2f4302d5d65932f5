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
	public class RefreshButton : SwfButtonSimple
	{
		/// <summary>
		/// This button uses the short left-aligned filter text type.
		/// </summary>
		public FilterLeftShortTextField TF;
    }
}
