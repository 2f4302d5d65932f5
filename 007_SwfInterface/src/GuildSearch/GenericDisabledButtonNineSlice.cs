using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// Instance Features
	/// 
	/// ButtonTextField
	/// 
	/// Usage
	/// 
	/// This Is The Generic Disabled Button Style For The GuildSearch Scren
	/// </summary>
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice
	{
	}
}
