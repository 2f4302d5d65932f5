namespace SwfInterface.Settings
{
	/// <summary>
	/// Connected-state and info text for Game Center.
	/// </summary>
	[global::System.Serializable]
	public class GameCenterConnect : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.ConnectedTextField ConnectedTF;

		public SwfInterface.Settings.GCConnectTextField InfoTF;
	}
}
