/*
 * Defines a connection panel clip holding a LogInButton and a ConnectedTextField.
 * GooglePlayConnect declares the same pair of fields.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class FacebookConnect : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.LogInButton LogInBtn;

		public SwfInterface.Settings.ConnectedTextField ConnectedTF;
	}
}
