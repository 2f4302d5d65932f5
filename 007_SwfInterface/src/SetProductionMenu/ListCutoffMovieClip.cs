/*
 * Declares an empty serializable movie-clip type, held as ListVerticalCutoff by the production
 * bottom container.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class ListCutoffMovieClip : SwfMovieClip
	{
	}
}
