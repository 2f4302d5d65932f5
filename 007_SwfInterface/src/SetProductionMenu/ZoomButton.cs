/*
 * Defines a simple button with no added members, held as mMagnifyButton by the production menu
 * view.
 */
namespace SwfInterface.SetProductionMenu
{
	[global::System.Serializable]
	public class ZoomButton : global::SwfInterface.SwfButtonSimple
	{
	}
}
