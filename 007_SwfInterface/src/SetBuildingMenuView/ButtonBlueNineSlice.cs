/*
 * Declares an empty serializable nine-slice type tagged with the SetBuilding.swf asset path.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[UserInterface.SwfAsset("Flash/SetBuilding.swf")]
	[global::System.Serializable]
	public class ButtonBlueNineSlice : SwfInterface.SwfNineSlice
	{
	}
}
