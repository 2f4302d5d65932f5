/*
 * Declares two empty serializable movie-clip types; only the second carries the
 * SetProductionMenu.swf asset attribute.
 */
using System;
using UserInterface;

namespace SwfInterface.SetProductionMenu
{
	[Serializable]
	public class StatIconContainerMovieClip : global::SwfInterface.SwfMovieClip
	{
	}

	[global::UserInterface.SwfAsset("Flash/SetProductionMenu.swf")]
	[global::System.Serializable]
	public class BonusYieldBGContainerMovieClip : global::SwfInterface.SwfMovieClip
	{
	}
}
