/*
 * Declares an empty serializable nine-slice type, used as HandleOff by SoundBarButton.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ButtonOffSmallNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
