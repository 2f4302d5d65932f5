/*
 * Adds nothing to SwfTextfield and serves only as a named type.
 */
namespace SwfInterface.AbilityPanel
{
	public class UnlockRequiresTextField : SwfTextfield
	{
	}
}
