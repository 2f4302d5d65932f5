/*
 * Defines a movie clip whose only added field is a CheckBoxTextField label named TF.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ToggleOn : global::SwfInterface.SwfMovieClip
	{
		public SwfInterface.Settings.CheckBoxTextField TF;
	}
}
