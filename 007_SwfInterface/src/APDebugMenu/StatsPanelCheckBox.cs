/*
 * Empty subclass of UserInterface.SwfCheckBox with no members or asset attribute.
 */
namespace SwfInterface.APDebugMenu
{
	public class StatsPanelCheckBox : UserInterface.SwfCheckBox
	{
	}
}
