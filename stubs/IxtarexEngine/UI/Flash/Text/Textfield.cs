// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Text.Textfield: a text box of a given size. No glyph
// is drawn; the text, its HTML form and its format are kept, and the text's measured size is the
// character count times half the font size wide, one font size high a line.
using System;
using System.Text.RegularExpressions;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Text
{
	public class Textfield : InteractiveObject
	{
		public delegate void TextChangedDelegate(object sender, EventArgs e);

		public event TextChangedDelegate TextChanged;

		string text = string.Empty;
		string htmlText = string.Empty;
		TextFormat textFormat = new TextFormat();
		float boxWidth = 100, boxHeight = 20;

		public Textfield()
		{
		}

		/// <summary>The plain text, without markup.</summary>
		public virtual string Text
		{
			get { return text; }
			set
			{
				value = value ?? string.Empty;
				htmlText = value;
				ChangeText(value);
			}
		}

		/// <summary>The text with its markup; setting it sets Text to the markup-free form.</summary>
		public string HtmlText
		{
			get { return htmlText; }
			set
			{
				htmlText = value ?? string.Empty;
				ChangeText(Regex.Replace(htmlText, "<[^>]*>", string.Empty));
			}
		}

		void ChangeText(string value)
		{
			if (text == value)
				return;
			text = value;
			InvalidateCache();
			TextChanged?.Invoke(this, EventArgs.Empty);
		}

		public void SetText(string value) { Text = value; }

		public TextFormat TextFormat
		{
			get { return textFormat; }
			set
			{
				textFormat = value ?? new TextFormat();
				InvalidateCache();
			}
		}

		public string FontName { get { return textFormat.FontName; } set { textFormat.FontName = value; } }
		public int FontSize { get { return textFormat.FontSize; } set { textFormat.FontSize = value; } }
		public uint TextColor { get { return textFormat.Color; } set { textFormat.Color = value; } }
		public Color32 TextColor32
		{
			get { return Color32.FromARGB(0xff000000 | textFormat.Color); }
			set { textFormat.Color = value.ToARGB() & 0xffffff; }
		}
		public TextFormatAlign Align { get { return textFormat.Align; } set { textFormat.Align = value; } }
		public TextFormatVAlign VAlign { get { return textFormat.Valign; } set { textFormat.Valign = value; } }

		public bool Multiline { get; set; }
		public bool WordWrap { get; set; }
		public AntiSpillType AntiSpillType { get; set; }
		public TextfieldType TextfieldType { get; set; }
		public int MaxLines { get; set; }
		public int MaxChars { get; set; }
		public string Restrict { get; set; }
		public NativeTextfield.SoftKeyboardType KeyboardType { get; set; }

		public int NumLines { get { return text.Length == 0 ? 0 : text.Split('\n').Length; } }

		/// <summary>Number of characters in the text.</summary>
		public int Length { get { return text.Length; } }

		/// <summary>One entry a line, with the line's character count.</summary>
		public TextLineMetrics[] LineMetrics { get { return Array.ConvertAll(text.Split('\n'), line => new TextLineMetrics { CharCount = line.Length }); } }

		/// <summary>Width of the longest line.</summary>
		public float TextWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in text.Split('\n'))
					longest = System.Math.Max(longest, line.Length);
				return longest * FontSize * 0.5f;
			}
		}

		public float TextHeight { get { return NumLines * FontSize; } }

		/// <summary>Re-applies the format to the text (after a language or font change).</summary>
		public void FormatText()
		{
			InvalidateCache();
		}

		/// <summary>The field's box; setting Width or Height resizes the box, not the scale.</summary>
		public override float Width
		{
			get { return boxWidth * System.Math.Abs(ScaleX); }
			set { boxWidth = ScaleX == 0 ? value : value / System.Math.Abs(ScaleX); InvalidateCache(); }
		}

		public override float Height
		{
			get { return boxHeight * System.Math.Abs(ScaleY); }
			set { boxHeight = ScaleY == 0 ? value : value / System.Math.Abs(ScaleY); InvalidateCache(); }
		}

		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0, 0, boxWidth, boxHeight);
		}
	}
}
