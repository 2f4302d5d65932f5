/*
 * SwfTextfield subclass with no members, so all of its behaviour is inherited.
 */
namespace SwfInterface.AbilityPanel
{
	public class MinifigAbilityCurrentDescriptionTextField : SwfTextfield
	{
	}
}
