using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //A Class Wrapper That Inherits From SwfButtonSimple WOTF/Without Textfield
    /*Nested Wrapper*/
	public class ConfirmButton : SwfButtonSimple
	{
		/// <summary>
		/// This ConfirmButton is distinct from the one in the GuildSearch namespace that has the
		/// same name.
		/// </summary>
		public ButtonTextField TF; //this must match the instance name of the textfield on stage
	}
}
