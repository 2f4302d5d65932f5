/*
 * Shows a chat log in one white text field anchored to the top-left of the over-HUD layer. The
 * ChatLog property keeps the accumulated string and pushes every assignment into the field.
 * AddMessage appends through that property.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

namespace UserInterface
{
	public class DebugChatLogView : HudView
	{
		private CSTextfield mChatText = new CSTextfield ();

		private string mChatLines;

		public string ChatLog {
			get {
				return mChatLines;
			}

			set {
				mChatLines = value;
				mChatText.Text = mChatLines;
			}
		}

		public DebugChatLogView ()
		{
			Name = "DebugChatLogView";
			HAnchor = HorizontalAnchor.Left;
			VAnchor = VerticalAnchor.Top;
			Layer = UILayer.OverHud;

			InitDebugText ();
		}

		void InitDebugText ()
		{
			mChatText.FontSize -= 6;
			mChatText.Width = LayerManager.MasterBounds.Width - 50;
			mChatText.Height = 100;
			mChatText.TextColor = 0xffffff;
			mChatText.UseDefaultShadow = true;
			mChatText.Multiline = false;
			mChatText.Align = TextFormatAlign.Left;
			mChatText.VAlign = TextFormatVAlign.Middle;
			mChatText.IsLocalized = false;
			// This placeholder stays visible until the first ChatLog assignment replaces it.
			mChatText.Text = "First Line\nSecond Line";
			mChatText.DebugShowBounds = true;
			AddChild (mChatText);
		}

		public void AddMessage (string message)
		{
			// Newlines inside the message are stripped so each message adds exactly one line, e.g.
			// "a\nb" becomes "ab\n". mChatLines starts null, which concatenation treats as empty.
			// A null message throws here.
			ChatLog += message.Replace ("\n", "") + "\n";
			// Word wrapping takes effect only from the first message on; until then the field
			// keeps its initial settings.
			mChatText.AntiSpillType = AntiSpillType.WordWrap;
		}
	}
}
