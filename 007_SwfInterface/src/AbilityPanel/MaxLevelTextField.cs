/*
 * Empty SwfTextfield subclass, used as the type of MaxLevelContainer's MaxTF field.
 */
namespace SwfInterface.AbilityPanel
{
	public class MaxLevelTextField : SwfTextfield
	{
	}
}
