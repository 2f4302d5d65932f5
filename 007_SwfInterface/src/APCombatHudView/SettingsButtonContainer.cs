/*
 * Movie clip holding one public SettingsButton child field, with no asset attribute.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class SettingsButtonContainer : SwfMovieClip
	{
		public SettingsButton SettingsBtn;
	}
}
