using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	///  Instance Features
	///  
	/// Usage
	/// 
	/// Small Card On Each Guild Card Displaying Country Of Origin
	/// </summary>
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class CountryFlagImage : SwfMovieClip
	{
	}
}
