/*
 * Declares an empty serializable nine-slice type, used as HandleOn by SoundBarButton.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class ButtonOffSmallPressedNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
