/*
 * Defines the root menu view for SettingsMenu.swf, exposing the bottom bar radio, three modules
 * and a background nine-slice.
 */
using System;
using UserInterface;

namespace SwfInterface.Settings
{
	[SwfAsset("Flash/SettingsMenu.swf")]
	[Serializable]
	public class SwfSettingsMenuView : MenuView
	{
		public BottomBarRadio BottomBar;

		public GLConnectModule GLConnect;

		public SettingsModule Settings;

		public UWPSettingsModule UWPSettings;

		public ListBackerNineSlice BG;
	}
}
