/*
 * Declares an empty serializable movie-clip type, held three times by the set-building view as
 * Reward0 to Reward2.
 */
namespace SwfInterface.SetBuildingMenuView
{
	[global::System.Serializable]
	public class CurrencyIconContainerMovieClip : SwfInterface.SwfMovieClip
	{
	}
}
