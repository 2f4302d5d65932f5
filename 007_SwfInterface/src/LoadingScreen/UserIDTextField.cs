/*
 * Empty text field subclass with no members and no asset attribute.
 */
using UserInterface;

namespace SwfInterface.LoadingScreen
{
	public class UserIDTextField : SwfTextfield
	{
	}
}
