using UserInterface;

namespace SwfInterface.GuildSearch
{
    /// <summary>
    /// Instance Features
    /// 
    ///  ButtonTextField
    /// 
    /// Usage
    /// 
    /// This Is The Generic Dialogue Cancel/Confirm Button
    /// </summary>
    [SwfAsset("Flash/GuildSearchMenu.swf")]
	public class ConfirmButton : SwfButtonSimple
	{
		/// <summary>
		/// This is the GuildSearch ButtonTextField, not the calendar one with the same name.
		/// </summary>
		public ButtonTextField TF;
    }
}
