using UserInterface;

namespace SwfInterface.LoginCalendar
{
    //Wrapper Class For Textfield Contained In The ConfirmButton
    //Variable Name That's Being Wrapped: TF - Text/Label  Textfield/Textobject
	public class ButtonTextField : SwfTextfield
	{
	}
}
