/*
 * Defines a settings page clip that exposes every control as a typed public field. These are six
 * section title fields, five subtitle fields, five toggle checkboxes, a graphics radio group with
 * two end labels, two sound bar buttons and a current-language field.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SettingsModule : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.SettingsTitleTextField LanguageTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField NotificationsTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField ChatTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField DownloadTitleTF;

		public SwfInterface.Settings.ToggleCheckBox DownloadToggle;

		public SwfInterface.Settings.GraphicsSettingsRadio GraphicsRadio;

		/// <summary>
		/// GraphicsHighTF reuses BarLowTextField, so both ends of the graphics scale share one
		/// text-field type.
		/// </summary>
		public SwfInterface.Settings.BarLowTextField GraphicsLowTF;

		public SwfInterface.Settings.BarLowTextField GraphicsHighTF;

		public SwfInterface.Settings.SettingsTitleTextField SoundTitleTF;

		public SwfInterface.Settings.SettingsTitleTextField GraphicsTitleTF;

		public SwfInterface.Settings.SettingsSubTitleTextField SoundMasterTF;

		public SwfInterface.Settings.SettingsSubTitleTextField SoundSFXTF;

		public SwfInterface.Settings.SettingsSubTitleTextField SoundMusicTF;

		/// <summary>
		/// The chat subtitle fields and chat toggles appear in this module but not in
		/// GeneralModule.
		/// </summary>
		public SwfInterface.Settings.SettingsSubTitleTextField ChatMasterTF;

		public SwfInterface.Settings.SettingsSubTitleTextField ChatPreviewTF;

		public SwfInterface.Settings.LanguagePlaceholderTextField LanguageCurrentTF;

		public SwfInterface.Settings.ToggleCheckBox SoundMasterToggle;

		public SwfInterface.Settings.ToggleCheckBox NotificationToggle;

		public SwfInterface.Settings.ToggleCheckBox ChatMasterToggle;

		public SwfInterface.Settings.ToggleCheckBox ChatPreviewToggle;

		public SwfInterface.Settings.SoundBarButton SFXBar;

		public SwfInterface.Settings.SoundBarButton MusicBar;
	}
}
