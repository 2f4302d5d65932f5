/*
 * Builds the inbox bottom bar, made of a Read/Unread radio pair and a mark-all-read button, adds
 * it to the menu layer and passes taps on as events. A radio tap raises OnTypeChanged with the
 * selected button's name. It then recolours the labels and toggles the mark-all button. The radio
 * positions and anchoring are laid out only by Resize.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using Game.Utils;
using Game.Components.UI;

namespace Game
{
	public class InboxBottomBarController
	{
		public SwfInterface.Inbox.BottomBar View { get; private set; }
		
		public event System.Action<string> OnTypeChanged;
		public event System.Action OnAllRead;

		public InboxBottomBarController()
		{
			View = new SwfInterface.Inbox.BottomBar();
			
			View.Radio.Read.TF.SetText(Localization.ENTRY.BUTTON_READ);
			View.Radio.Unread.TF.SetText(Localization.ENTRY.BUTTON_UNREAD);
			View.Button.TF.SetText(Localization.ENTRY.BUTTON_MARK_ALL_READ);
			View.Radio.OnSelectedButtonChanged += OnRadioTapped;
			
			UIRootNode.Instance.AddToLayer(UserInterface.UILayer.Menu, View);

			// Each label field is widened to its text width plus 20, and its bounds are
			// regenerated afterwards; for example, a text width of 60 gives a field 80 wide.
			View.Radio.Read.TF.RawTextField.Width = (int)View.Radio.Read.TF.RawTextField.TextWidth + 20;
			View.Radio.Unread.TF.RawTextField.Width = (int)View.Radio.Unread.TF.RawTextField.TextWidth + 20;
			View.Radio.Read.RegenerateBounds();
			View.Radio.Unread.RegenerateBounds();

			View.Button.ButtonTap += OnAllReadTapped;
		}

		public void Cleanup()
		{
			UIRootNode.Instance.RemoveFromLayer(UserInterface.UILayer.Menu, View);
		}
		
		public void Resize(float width)
		{
			View.BG.ResizeWidth(width);
			
			RepositionElements();
		}
		
		public void SetRadio(string target)
		{
			SetSelectedRadio(target);
			// The mark-all button is disabled whenever Read is the selected radio and enabled
			// otherwise.
			View.Button.Disabled = target == View.Radio.Read.Name;
		}

		private void RepositionElements()
		{
			// Unread sits directly to the right of Read, and the radio group is right-aligned 20
			// in from the background's edge; for example, a background 800 wide and a group 200
			// wide give X = 580.
			View.Radio.Unread.X = View.Radio.Read.Width;
			View.Radio.X = View.BG.Width - View.Radio.Width - 20;

			LayoutUtils.LegoAnchor(View, HorizontalAnchor.RIGHT, 20, true);
			LayoutUtils.LegoAnchor(View, VerticalAnchor.TOP, 10, true);
		}
		
		private void SetSelectedRadio(string target)
		{
			View.Radio.SetSelectedButton(target, false);
			// The selected label gets the highlight colour and the other label gets the base
			// colour.
			View.Radio.Read.TF.TextColor = (uint)(target == View.Radio.Read.Name ? 0xF0C360 : 0xC8C8E1);
			View.Radio.Unread.TF.TextColor = (uint)(target == View.Radio.Unread.Name ? 0xF0C360 : 0xC8C8E1);
		}

		private void OnAllReadTapped(object sender, System.EventArgs e)
		{
			if(OnAllRead != null)
				OnAllRead();
		}

		private void OnRadioTapped(UserInterface.SwfRadio sender, string previous, string current)
		{
			if(OnTypeChanged != null)
				OnTypeChanged(current);

			SetRadio(current);

			GameSoundManager.Instance.PlaySound("play_menu_select");
		}
	}
}
