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
	public class IconLeftButton : SwfButtonSimple
	{
		/// <summary>
		/// This button uses the left filter text type.
		/// </summary>
		public FilterLeftTextField TF;
	}
}
