/*
 * Typed SwfTextfield with no state or behaviour of its own.
 */
namespace SwfInterface.AbilityPanel
{
	public class LevelTextField : SwfTextfield
	{
	}
}
