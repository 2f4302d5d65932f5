/*
 * Bare SwfTextfield subclass whose behaviour all comes from the base type.
 */
namespace SwfInterface.AbilityPanel
{
	public class LevelUnlockTextField : SwfTextfield
	{
	}
}
