using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// 
	/// 
	/// Temporary Logo Placeholder Used As Place In Nested Hierarchy For Demo ;
	/// </summary>
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildIcon : SwfMovieClip
	{
	}
}
