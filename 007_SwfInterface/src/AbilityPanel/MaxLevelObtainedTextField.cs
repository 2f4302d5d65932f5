/*
 * Empty SwfTextfield subclass, used as the type of MaxLevelContainer's TitleTF field.
 */
namespace SwfInterface.AbilityPanel
{
	public class MaxLevelObtainedTextField : SwfTextfield
	{
	}
}
