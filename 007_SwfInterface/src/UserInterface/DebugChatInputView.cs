/*
 * Builds a single-line, non-localized white text field with a shadow, anchored to the bottom-left
 * of the over-HUD layer. The field is public, so callers can write to it directly.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

namespace UserInterface
{
	public class DebugChatInputView : HudView
	{
		public CSTextfield mChatInputField = new CSTextfield ();

		public DebugChatInputView ()
		{
			Name = "DebugChatInputView";
			HAnchor = HorizontalAnchor.Left;
			VAnchor = VerticalAnchor.Bottom;
			Layer = UILayer.OverHud;

			InitDebugText ();
		}

		void InitDebugText ()
		{
			mChatInputField.FontSize -= 6;
			// The width comes from the fixed master bounds, not the live viewport, so it is always
			// 1334 - 50 = 1284 units whatever the stage scale.
			mChatInputField.Width = LayerManager.MasterBounds.Width - 50;
			mChatInputField.Height = 100;
			mChatInputField.TextColor = 0xffffff;
			mChatInputField.UseDefaultShadow = true;
			mChatInputField.Align = TextFormatAlign.Left;
			mChatInputField.TextfieldType = TextfieldType.Display;
			mChatInputField.Multiline = false;
			mChatInputField.IsLocalized = false;
			mChatInputField.DebugShowBounds = true;
			AddChild (mChatInputField);
		}
	}
}
