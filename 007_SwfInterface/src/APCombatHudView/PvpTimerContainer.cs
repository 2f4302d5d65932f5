/*
 * Movie clip pairing a public timer text field with its nine-slice backer.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class PvpTimerContainer : SwfMovieClip
	{
		public EnergyTimerTextField TF;
		public TextBackerNineSlice Backer;
	}
}
