using UserInterface;

namespace SwfInterface.Inventory
{
	//Wrapper For The Text In Th Title Bar
	public class TitleTextField : SwfTextfield
	{
	}
}
