using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// Instance Features
	/// 
	///  BottomLeft
	/// </summary>
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class LogoBorderTintNineSlice : SwfNineSlice
	{
    }
}
