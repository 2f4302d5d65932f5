using UserInterface;

namespace SwfInterface.GuildSearch
{
    /// <summary>
    /// Guild Search Main UI.
    /// </summary>
    [SwfAsset("Flash/GuildSearchMenu.swf")]
    public class SwfGuildSearchMenuView : MenuView
    {
		/// <summary>
		/// The overlay is a child of the root and holds the filter radio and its close button.
		/// </summary>
		public FilterOverlay OverlayFilter;
		public RefreshButton RefreshBtn;
		/// <summary>
		/// The small dropdown button and CloseFilterButton are separate types, and each carries its
		/// own text field.
		/// </summary>
		public DropdownFilterSmallButton FilterBtn; //Button to expand the filter pane upon touch
        public IconLeftButton AdvancedSearchBtn; //Template Added Option
		/// <summary>
		/// The guild list is a scrollable list wrapper.
		/// </summary>
		public GuildList GuildList; //listboxscrollable component object
		/// <summary>
		/// This pane is shown when no guilds are listed.
		/// </summary>
		public UnavailablePane NoGuildsMessage;
	}
}
