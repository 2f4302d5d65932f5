/*
 * Defines a simple button whose only added field is a BottomButtonOffTextField label named TF.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GenericButton : SwfInterface.SwfButtonSimple
	{
		public SwfInterface.Settings.BottomButtonOffTextField TF;
	}
}
