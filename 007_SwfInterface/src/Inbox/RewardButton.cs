using UserInterface;

namespace SwfInterface.Inbox
{
    /// Instance Features
    //ButtonTextField
    //
    //Usage
    //This Is The Wrapper Class Components Will Be Loaded Into The MessageBarView To Display It
	[SwfAsset("Flash/Inbox.swf")]
	public class RewardButton : SwfButtonSimple
	{
		/// <summary>
		/// This is the label on the reward button.
		/// </summary>
		public MessageButtonTextField TF;
	}
}
