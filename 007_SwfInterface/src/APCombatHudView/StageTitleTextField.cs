/*
 * Empty text field subclass with no members and no asset attribute.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class StageTitleTextField : SwfTextfield
	{
	}
}
