/*
 * Defines a connection panel clip with the same LogInButton and ConnectedTextField fields as
 * FacebookConnect.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GooglePlayConnect : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.LogInButton LogInBtn;

		public SwfInterface.Settings.ConnectedTextField ConnectedTF;
	}
}
