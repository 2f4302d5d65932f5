/*
 * Defines a simple button tagged with SetBuilding.swf that exposes one large label text field as
 * QuestBtnTF.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[UserInterface.SwfAsset("Flash/SetBuilding.swf")]
	[global::System.Serializable]
	public class QuestButton : global::SwfInterface.SwfButtonSimple
	{
		public SwfInterface.SetBuildingMenuView.ButtonLargeTextField QuestBtnTF;
	}
}
