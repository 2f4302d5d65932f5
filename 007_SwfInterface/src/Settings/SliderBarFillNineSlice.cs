/*
 * Declares an empty serializable nine-slice type, used three times inside SoundBarButton.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SliderBarFillNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
