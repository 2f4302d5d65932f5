/*
 * Defines a simple button whose only added field is a BottomButtonTextField label named TF.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class OnStateButton : SwfInterface.SwfButtonSimple
	{
		public SwfInterface.Settings.BottomButtonTextField TF;
	}
}
