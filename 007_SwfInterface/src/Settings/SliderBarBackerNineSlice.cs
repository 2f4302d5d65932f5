/*
 * Declares an empty serializable nine-slice type, held as bg by SoundBarButton.
 */
namespace SwfInterface.Settings
{
	[global::System.Serializable]
	public class SliderBarBackerNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
