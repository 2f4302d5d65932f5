/*
 * Adds no members and exists only as a separately typed SwfTextfield.
 */
namespace SwfInterface.AbilityPanel
{
	public class LevelRequirementTextField : SwfTextfield
	{
	}
}
