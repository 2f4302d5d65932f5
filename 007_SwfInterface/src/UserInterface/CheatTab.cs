/*
 * Tab label for the cheat menu: a fixed 300 by 150 dark box with a white outline and unlocalized
 * 50-point text, tinted while selected.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{ 
	public class CheatTab : Sprite {

		public static readonly Ixtarex.Engine.Vector2 kSize = new Ixtarex.Engine.Vector2(300f, 150f);

		public string Text
		{
			get => mTextField.Text;
			set => mTextField.Text = value;
		}

		public bool IsSelected
		{
			get => mIsSelected;
			set
			{
				// Redraws only on an actual change, so assigning the same value again does
				// nothing.
				if (mIsSelected != value)
				{
					mIsSelected = value;
					RefreshTint();
				}
			}
		}
		private bool mIsSelected = false;

		protected CSTextfield mTextField = new CSTextfield();

		public CheatTab()
		{
			Sprite background = new Sprite();
			Color32 black = new Color32(50, 50, 50, 255);
			Color32 white = new Color32(255, 255, 255, 255);
			background.Graphics.BeginFill(black);
			background.Graphics.LineStyle(white, 1f);
			background.Graphics.DrawRect(0f, 0f, kSize.X, kSize.Y);
			background.Graphics.EndFill();
			AddChild(background);

			mTextField.FontSize = 50;
			mTextField.TextColor32 = white;
			mTextField.Width = background.Width;
			mTextField.Height = background.Height;
			mTextField.IsLocalized = false;
			AddChild(mTextField);

			RefreshTint();
		}

		/// <summary>
		/// Tint amount is 50 when selected and 0 otherwise; the constructor call applies the
		/// unselected state up front.
		/// </summary>
		private void RefreshTint() => UIUtils.Tint(this, 0xffff, mIsSelected ? 50 : 0);
	}
}
