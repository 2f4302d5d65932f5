/*
 * Declares an empty serializable movie-clip type, used for the threshold, yield and bonus currency
 * icons.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class CurrencyIconContainerMovieClip : global::SwfInterface.SwfMovieClip
	{
	}
}
