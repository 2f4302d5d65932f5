/*
 * Defines a settings module clip that groups three account-connection panels with eight
 * GenericButton fields. These buttons run from CustomerCareBtn through ContactBtn.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GLConnectModule : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.GooglePlayConnect GooglePlay;

		public SwfInterface.Settings.FacebookConnect Facebook;

		public SwfInterface.Settings.GameCenterConnect GameCenter;

		/// <summary>
		/// The eight link buttons from here down all share GenericButton, so only their field names
		/// tell them apart.
		/// </summary>
		public SwfInterface.Settings.GenericButton CustomerCareBtn;

		public SwfInterface.Settings.GenericButton TermsBtn;

		public SwfInterface.Settings.GenericButton EulaBtn;

		public SwfInterface.Settings.GenericButton PrivacyBtn;

		public SwfInterface.Settings.GenericButton CreditsBtn;

		public SwfInterface.Settings.GenericButton ParentalBtn;

		public SwfInterface.Settings.GenericButton ForumBtn;

		public SwfInterface.Settings.GenericButton ContactBtn;
	}
}
