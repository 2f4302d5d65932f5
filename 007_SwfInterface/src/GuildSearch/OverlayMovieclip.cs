using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// 
	/// Instance Features
	/// 
	///     No Features Defined, Just A Container Mc For UI Elements
	/// </summary>
	public class OverlayMovieclip : SwfMovieClip
	{
	}
}
