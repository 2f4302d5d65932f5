/*
 * Defines a simple button whose only added field is a ShortButtonOffTextField label named TF.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class LogInButton : SwfInterface.SwfButtonSimple
	{
		public SwfInterface.Settings.ShortButtonOffTextField TF;
	}
}
