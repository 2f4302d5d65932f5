/*
 * Empty text-field subclass with no asset attribute and no members.
 */
using UserInterface;

namespace SwfInterface.AccountLink
{
	public class SelectButtonTextField : SwfTextfield
	{
	}
}
