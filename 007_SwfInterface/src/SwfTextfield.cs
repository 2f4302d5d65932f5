/*
 * Wraps a Flash text field found among this clip's children and exposes its settings as forwarding
 * properties. The constructor looks for a child named "tf", or else a single child, and wraps it
 * as a CSTextfield. It then records the starting bounds, switches the field to autofit and relays
 * its TextChanged event. The SetText overloads push text into the wrapped field, and in resize
 * mode the string overload first restores the recorded size.
 */
using System;
using Ixtarex.Engine;
using UserInterface;
using Common;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;

namespace SwfInterface
{
    public class SwfTextfield : MovieClip
    {
        #region publics
        /// <summary>
        /// Raised from OnTextChanged with the wrapped field's sender and arguments passed through
        /// unchanged, so the sender is the inner field and not this wrapper.
        /// </summary>
        public event Textfield.TextChangedDelegate TextChanged;

        /// <summary>
        /// Set once in the constructor; every forwarding property below reads or writes this
        /// wrapped field.
        /// </summary>
        public CSTextfield RawTextField { get; private set; }
        public string Text { get { return RawTextField.Text; } set { RawTextField.Text = value; } }
        public bool IsLocalized { get { return RawTextField.IsLocalized; } set { RawTextField.IsLocalized = value; } }
        public TextFormatVAlign VAlign { get { return RawTextField.VAlign; } set { RawTextField.VAlign = value; } }
        public TextFormatAlign Align { get { return RawTextField.Align; } set { RawTextField.Align = value; } }
        public uint TextColor { get { return RawTextField.TextColor; } set { RawTextField.TextColor = value; } }
        public Color32 TextColor32 { get { return RawTextField.TextColor32; } set { RawTextField.TextColor32 = value; } }
        public bool Multiline { get { return RawTextField.Multiline; } set { RawTextField.Multiline = value; } }
        public bool IsUpperCase { get { return RawTextField.IsUpperCase; } set { RawTextField.IsUpperCase = value; } }
        public float TextWidth => RawTextField.TextWidth;
        /// <summary>
        /// Height and Width override the clip's own size and go to the wrapped field, so the
        /// constructor's Default records the text field's size.
        /// </summary>
        public override float Height { get { return RawTextField.Height; } set { RawTextField.Height = value; } }
        public override float Width { get { return RawTextField.Width; } set { RawTextField.Width = value; } }
        public AntiSpillType AntiSpillType { get { return RawTextField.AntiSpillType; } set { RawTextField.AntiSpillType = value; } }
        public TextfieldType TextfieldType { get { return RawTextField.TextfieldType; } set { RawTextField.TextfieldType = value; } }
        public int MaxLines { get { return RawTextField.MaxLines; } set { RawTextField.MaxLines = value; } }
        public NativeTextfield.SoftKeyboardType KeyboardType { get { return RawTextField.KeyboardType; } set { RawTextField.KeyboardType = value; } }
        public int MaxChars { get { return RawTextField.MaxChars; } set { RawTextField.MaxChars = value; } }
        public string Restrict { get { return RawTextField.Restrict; } set { RawTextField.Restrict = value; } }
        #endregion

        #region privates
        /// <summary>
        /// Holds the starting bounds taken in the constructor; SetText(string) uses its Width and
        /// Height to restore the size in resize mode.
        /// </summary>
        private Rectangle Default { get; set; }
        #endregion

        #region constructors
        public SwfTextfield() : this(18) //-- NOTE: default value of flash textfield size.
        { }
        public SwfTextfield(int size) : this(size, "Montserrat-Regular")
        { }
        public SwfTextfield(int size, string font) : this(size, font, 0x292C44)
        { }
        /// <summary>
        /// Wraps the found child, then captures the bounds before changing the anti-spill mode, so
        /// Default holds the size at wrap time. If no child qualifies, the error is logged and the
        /// constructor returns early, leaving Default unset and no TextChanged relay attached.
        /// </summary>
        public SwfTextfield(int size, string font, uint color)
        {
            RawTextField = CSTextfield.Wrap(GetRawTextfield());
            if (RawTextField == null)
            {
                LogUtils.Error("UITextfield is null.");
                return;
            }

            Default = new Rectangle(X, Y, Width, Height);

            // New instances start in autofit mode, so the size reset in SetText(string) only runs
            // after a caller sets AntiSpillType to resize.
            RawTextField.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            RawTextField.TextChanged += OnTextChanged;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Any value goes through ToString, so SetText(42) sets "42"; a null value becomes an empty
        /// string and then goes through the string overload.
        /// </summary>
        public void SetText(object value)
        {
            var text = value?.ToString();
            if (text == null) { text = string.Empty; } //-- NOTE: We replace the unsetting value with string.empty instead of null, because we don't light the TextChange Event with null value, so we cannot notify the outside the value is unset.
            SetText(text);
        }
        /// <summary>
        /// In resize mode the text is first cleared and the width and height are reset to Default.
        /// Each new text then starts from the size captured at construction rather than from the
        /// size the previous text left.
        /// </summary>
        public void SetText(string text)
        {
            if (AntiSpillType == AntiSpillType.ANTISPILL_TYPE_RESIZE)
            {
                //-- NOTE: Reset size.
                RawTextField?.SetText(string.Empty);
                RawTextField.Width = Default.Width;
                RawTextField.Height = Default.Height;
            }

            RawTextField?.SetText(text);
        }
        /// <summary>
        /// Passes the format string and arguments straight to the wrapped field; unlike the
        /// single-string overload, it does not reset the size in resize mode.
        /// </summary>
        public void SetText(string text, params object[] param)
        {
            RawTextField?.SetText(text, param);
        }
        /// <summary>
        /// Forwards the filter to the wrapped field, and does nothing when no field was wrapped.
        /// </summary>
        public void UpdateFilter<T>(T filter) where T : Filter
        {
            RawTextField?.UpdateFilter<T>(filter);
        }
        /// <summary>
        /// Returns the wrapped field's filter array, or null when no field was wrapped.
        /// </summary>
        public Filter[] GetFilters => RawTextField?.Filters;
        #endregion

        #region private methods
        private Textfield GetRawTextfield()
        {
            //-- NOTE: First, try to paste a "tf" tag named textfield. Second, if only one child, get it. So, in Flash, please mind all UITextfield using in code should have different names, or are the only one child except for the displayobject pasted by LoadTool.
            Textfield ret = GetChildByName("tf") as Textfield;
            // The fallback only applies when "tf" is missing and there is exactly one child; a
            // child that is not a Textfield, or zero or several children, yields null.
            if (ret == null && NumChildren == 1) { ret = GetChildAt(0) as Textfield; }
            return ret;
        }

        /// <summary>
        /// Attached in the constructor; it re-raises the inner event only when this wrapper has
        /// subscribers.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            TextChanged?.Invoke(sender, e);
        }
        #endregion
    }
}
