/*
 * Empty subclass of SwfInterface.SwfTextfield, with no members or asset attribute.
 */
namespace SwfInterface.LoadingScreen
{
	public class LoadingInfoTextField : SwfInterface.SwfTextfield
	{
	}
}
