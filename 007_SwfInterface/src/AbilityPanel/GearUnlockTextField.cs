/*
 * Declares an empty SwfTextfield subclass that gives the ability panel a distinct text type.
 */
namespace SwfInterface.AbilityPanel
{
	public class GearUnlockTextField : SwfTextfield
	{
	}
}
