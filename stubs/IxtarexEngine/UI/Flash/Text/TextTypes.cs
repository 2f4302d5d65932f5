// Stand-in for the engine's small Ixtarex.Engine.UI.Flash.Text types: alignment, anti-spill modes,
// field kinds and the text format record.
namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum TextFormatAlign
	{
		Left,
		Center,
		Right,
		Justify,
		LEFT = Left,
		CENTER = Center,
		RIGHT = Right,
	}

	public enum TextFormatVAlign
	{
		Top,
		Middle,
		Bottom,
		TOP = Top,
		MIDDLE = Middle,
		Center = Middle,
		CENTER = Middle,
		BOTTOM = Bottom,
	}

	/// <summary>What a field does with text that does not fit its box.</summary>
	public enum AntiSpillType
	{
		None,
		Normal,
		WordWrap,
		ANTISPILL_TYPE_AUTOFIT,
		ANTISPILL_TYPE_RESIZE,
		BOTHPASSES,
		All,
	}

	public enum TextfieldType
	{
		Dynamic,
		InputText,
		Display,
	}

	public class TextFormat
	{
		public string FontName { get; set; }
		public int FontSize { get; set; } = 12;
		public uint Color { get; set; }
		public TextFormatAlign Align { get; set; }
		public TextFormatVAlign Valign { get; set; }
	}

	/// <summary>The platform text box that an input field opens.</summary>
	public class NativeTextfield
	{
		public enum SoftKeyboardType
		{
			Default,
			NUMBERS_PUNCTUATION,
			NUMBER_PAD,
			EMAIL,
		}
	}

	public struct TextLineMetrics
	{
		public int CharCount;
	}
}
