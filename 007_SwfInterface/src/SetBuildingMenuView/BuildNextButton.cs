/*
 * Defines a simple button subclass that exposes a notification clip and two label text fields as
 * public fields. One label uses the large text-field type and the other uses the small one.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class BuildNextButton : global::SwfInterface.SwfButtonSimple
	{
		public SwfInterface.SetBuildingMenuView.BuildNotificationMovieClip Notification;

		public SwfInterface.SetBuildingMenuView.ButtonLargeTextField BuildBtnTF;

		public SwfInterface.SetBuildingMenuView.ButtonSmallTextField NextStepBtnTF;
	}
}
