/*
 * Empty SwfTextfield subclass that gives the ability panel a distinct type.
 */
namespace SwfInterface.AbilityPanel
{
	public class UnlocksAtTextField : SwfTextfield
	{
	}
}
