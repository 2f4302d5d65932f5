using UserInterface;

namespace SwfInterface.GuildSearch
{
    /// <summary>
    /// Instance Features
    /// 
    /// TF
    /// 
    /// Usage
    /// 
    /// This Is The Wrapper Class For Text On The Confirm Button
    /// </summary>
    [SwfAsset("Flash/GuildSearchMenu.swf")]
	public class ButtonTextField : SwfTextfield
	{
	}
}
