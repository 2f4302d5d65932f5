/*
 * Menu view placed on the Popup layer; OverlayCloseable defaults to false.
 */
using Common;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
	public abstract class PopupView : MenuView
	{
		public bool OverlayCloseable { get; set; } = false;

		public PopupView() : base()
		{
			Layer = UILayer.Popup;
		}
	}
}
