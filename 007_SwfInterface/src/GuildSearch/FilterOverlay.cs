using UserInterface;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// 
	/// 
	/// Instance Features
	/// 
	///     OverlayBG
	///     FilterRadio
	///     FilterCollapseBtn
	/// 
	/// Usage
	/// 
	/// This Is The Component Into The Root Of UI
	/// It Is Used Added Based On On FilterOpen
	/// </summary>
	public class FilterOverlay : SwfMovieClip
	{
	    /// <summary>
	    /// This button collapses the overlay.
	    /// </summary>
	    public CloseFilterButton FilterCollapseBtn;
		/// <summary>
		/// This holds the five sort checkboxes.
		/// </summary>
		public FilterRadio FilterRadio; //The Filter Options Compenent
		/// <summary>
		/// This is a plain container with no children.
		/// </summary>
		public OverlayMovieclip OverlayBG; //Allows UI To Fade And Make Filter Options SEem More Apparent By Adjusting Alpha
	}
}
