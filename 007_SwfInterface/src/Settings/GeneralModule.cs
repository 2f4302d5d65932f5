/*
 * Defines the general settings page clip as typed public fields. These hold four toggle
 * checkboxes, two sound bar buttons, five section title fields, three sound subtitle fields and a
 * current-language field.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class GeneralModule : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.ToggleCheckBox SoundMasterToggle;

		public SwfInterface.Settings.ToggleCheckBox FullscreenToggle;

		/// <summary>
		/// SFXBar and MusicBar share SoundBarButton, so both expose the same handle, fill and
		/// backer nine-slices.
		/// </summary>
		public SwfInterface.Settings.SoundBarButton SFXBar;

		public SwfInterface.Settings.SoundBarButton MusicBar;

		public SwfInterface.Settings.SettingsSubTitleTextField SoundMasterTF;

		public SwfInterface.Settings.SettingsSubTitleTextField SoundSFXTF;

		public SwfInterface.Settings.SettingsSubTitleTextField SoundMusicTF;

		public SwfInterface.Settings.LanguagePlaceholderTextField LanguageCurrentTF;

		public SwfInterface.Settings.SettingsTitleTextField SoundTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField LanguageTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField FullscreenTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField DownloadTitleTF;

		/// <summary>
		/// These last three fields match names and types also declared in SettingsModule.
		/// </summary>
		public SwfInterface.Settings.ToggleCheckBox DownloadToggle;

		public SwfInterface.Settings.ToggleCheckBox NotificationToggle;

		public SwfInterface.Settings.SettingsTitleTextField NotificationsTitleTF;
	}
}
