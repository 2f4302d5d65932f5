using UserInterface;

namespace SwfInterface.Inventory
{
	//Textfield Wrapper For The Title Header
	public class TitleBar : SwfMovieClip
	{
		/// <summary>
		/// The title text sits nested inside the title bar clip.
		/// </summary>
		public TitleTextField TF;
	}
}
