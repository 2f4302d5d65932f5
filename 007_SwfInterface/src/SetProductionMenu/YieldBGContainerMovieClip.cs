/*
 * Declares an empty serializable movie-clip type, held as BG by the yield container.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class YieldBGContainerMovieClip : global::SwfInterface.SwfMovieClip
	{
	}
}
