using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// 
	/// Instance Features
	/// 
	/// BorderTint
	/// BackgroundTint
	/// Icon
	/// 
	/// Usage
	/// 
	/// Container Class For Colored Logo Decals
	/// </summary>
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class DecalContainer : SwfMovieClip
	{
        /// <summary>
        /// The border and background tints are separate nine slices, so each can be coloured on its
        /// own around the icon.
        /// </summary>
        public LogoBorderTintNineSlice BorderTint;
		public LogoBackgroundTintNineSlice BackgroundTint;
		public GuildIcon Icon;
	}
}
