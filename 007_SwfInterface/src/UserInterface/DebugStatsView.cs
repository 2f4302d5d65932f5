/*
 * Overlay text block for stats, credential and build-info strings, anchored left and vertically
 * centred on the OverHud layer. Each string property stores its value and pushes it to its text
 * field. It then fills a black rectangle into the shared background sprite, sized from one of the
 * fields. The fields are styled and attached in the constructor through InitDebugText, so the
 * setters can be used as soon as the object exists.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

namespace UserInterface
{ 
	public class DebugStatsView : HudView {

		public string StatsString
		{
			get
			{
				return mStatsString;
			}
			set
			{
				mStatsString = value;
				mStatsText.Text = mStatsString;
				mBackground.Graphics.BeginFill(Color32.Black);
				mBackground.Graphics.DrawRect(0, 0, mCredentialText.Width, mCredentialText.Height);
				mBackground.Graphics.EndFill();
			}
		}
		public string CredentialString
		{
			get
			{
				return mCredentialString;
			}
			set
			{
				mCredentialString = value;
				mCredentialText.Text = mCredentialString;
				mBackground.Graphics.BeginFill(Color32.Black);
				mBackground.Graphics.DrawRect(0, 0, mCredentialText.Width, mCredentialText.Height);
				mBackground.Graphics.EndFill();
			}
		}
		public string BuildInfoString
		{
			get
			{
				return mBuildInfoString;
			}
			set
			{
				mBuildInfoString = value;
				mBuildInfoText.Text = mBuildInfoString;
				mBackground.Graphics.BeginFill(Color32.Black);
				mBackground.Graphics.DrawRect(0, 0, mBuildInfoText.Width, mBuildInfoText.Height);
				mBackground.Graphics.EndFill();
			}
		}

		/// <summary>
		/// The three fields are created here, but they are added and styled only in InitDebugText.
		/// </summary>
		private CSTextfield mStatsText = new CSTextfield();
		private CSTextfield mCredentialText = new CSTextfield();
		private CSTextfield mBuildInfoText = new CSTextfield();
		private Sprite mBackground = new Sprite();

		private string mStatsString;
		private string mCredentialString;
		private string mBuildInfoString;

		public DebugStatsView() : base()
		{
			Name = "DebugStatsView";
			HAnchor = Ixtarex.Engine.UI.Layout.HorizontalAnchor.LEFT;
			VAnchor = Ixtarex.Engine.UI.Layout.VerticalAnchor.CENTER;
			Layer = UILayer.OverHud;
			// Styling runs in the constructor rather than in an OnInit override, so it does not
			// wait for the view to reach the stage.
			InitDebugText();
		}

		private void InitDebugText()
		{
			// The stats field keeps the default font size; the other two use 12.
			mStatsText.TextColor = 0xffffff;
			mStatsText.UseDefaultShadow = true;
			mStatsText.Multiline = false;
			mStatsText.Align = TextFormatAlign.LEFT;
			mStatsText.AntiSpillType = AntiSpillType.BOTHPASSES;
			mStatsText.IsLocalized = false;

			mCredentialText.FontSize = 12;
			mCredentialText.TextColor = 0xffffff;
			mCredentialText.UseDefaultShadow = true;
			mCredentialText.Multiline = false;
			mCredentialText.Align = TextFormatAlign.LEFT;
			mCredentialText.AntiSpillType = AntiSpillType.BOTHPASSES;
			mCredentialText.IsLocalized = false;

			mBuildInfoText.FontSize = 12;
			mBuildInfoText.TextColor = 0xffffff;
			mBuildInfoText.UseDefaultShadow = true;
			mBuildInfoText.Multiline = false;
			mBuildInfoText.Align = TextFormatAlign.LEFT;
			mBuildInfoText.AntiSpillType = AntiSpillType.BOTHPASSES;
			mBuildInfoText.IsLocalized = false;

			// The initial backing rectangle takes the credential field's size before any text is
			// set.
			mBackground.Graphics.BeginFill(Color32.Black);
			mBackground.Graphics.DrawRect(0, 0, mCredentialText.Width, mCredentialText.Height);
			mBackground.Graphics.EndFill();
			// In this order the background sits behind all three fields and the stats text is
			// drawn topmost.
			AddChild(mBackground);
			AddChild(mCredentialText);
			AddChild(mBuildInfoText);
			AddChild(mStatsText);
		}
	}
}
