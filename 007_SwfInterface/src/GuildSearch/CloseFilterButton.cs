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
	public class CloseFilterButton : SwfButtonSimple
	{
		/// <summary>
		/// This field is named FilterTF rather than TF.
		/// </summary>
		public FilterRightTextField FilterTF;
	}
}
