/*
 * Extends the engine Textfield so text is set as a key plus optional parameters, run through the
 * game's localization service (or string.Format when localization is off), optionally upper-cased,
 * then written as HTML text or as plain text depending on the field type. The raw key and
 * parameters are kept so the text can be rebuilt, for example when the minimum font size changes.
 * HTML writes made off the application's executing thread are handed to its context through Post.
 * It also merges filters by ID and can draw a red debug outline of its bounds into the parent,
 * which is removed when the field leaves the stage.
 */
using System;
using System.Text.RegularExpressions;

using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface
{
    public class CSTextfield : Textfield
    {
        bool mUseDefaultShadow;
        /// <summary>
        /// Set once the font-size check has flagged the current text; every HtmlText setter call
        /// clears it so new text is checked afresh.
        /// </summary>
        bool mBelowMinimum = false;
        int mMinimumFontSize = 18;
        public bool IsLocalized { get; set; } = true;
        /// <summary>
        /// Values below 1 or equal to the current one are ignored; a real change re-runs SetText
        /// with the stored key and parameters so the text is rebuilt.
        /// </summary>
        public int MinimumFontSize { get => mMinimumFontSize; set { if (value >= 1 && mMinimumFontSize != value) { mMinimumFontSize = value; RefreshText(); } } }
        public bool IsUpperCase {get;set;}

        public bool UseDefaultShadow
        {
            // Reports true only while the flag is set and a filter array exists.
            get => mUseDefaultShadow && this.Filters != null;
            set
            {
                // Setting false only clears the flag; a shadow added earlier stays in Filters,
                // since only the true branch touches the filters.
                if (mUseDefaultShadow == value)
                    return;

                mUseDefaultShadow = value;
                if (mUseDefaultShadow)
                {
                    // Goes through UpdateFilter, which replaces a filter with a matching ID or
                    // appends this one.
                    UpdateFilter(new DropShadowFilter(Color32.Gray, 3.0f, 0.78f, 0.0f, false));
                }
            }
        }

        /// <summary>
        /// Input fields read back the plain base text and other fields return their HTML. Assigning
        /// always goes through SetText with no parameters, so assigned text is localized too.
        /// </summary>
        public override string Text { get => TextfieldType == TextfieldType.InputText ? base.Text : HtmlText; set => SetText(value); }
        public string HtmlText { get => base.HtmlText;
            set
            {
                mBelowMinimum = false;
                
                // Display objects are updated on the context's executing thread; from any other
                // thread the write is handed to the context through Post instead of being done
                // here.
                var notOnUIThread = (false == GameApplication.Instance.Context.IsOnExecutingThread);
                if (notOnUIThread)
                {
                    GameApplication.Instance.Context.Post(x => base.HtmlText = value, null);
                }
                else
                {
                    base.HtmlText = value;
                }
            }
        }
        /// <summary>
        /// Key and parameters from the last SetText call, kept so RefreshText can rebuild the text.
        /// </summary>
        public string RawText { get; private set; }
        public object[] TextParameters { get; private set; }

        /// <summary>
        /// Settings for the debug drop shadow built by RefreshFilter, edited through the Debug
        /// properties further down.
        /// </summary>
        uint mFilterColor = 0x0;
        float mFilterStrength = 5.0f;
        Vector2 mFilterBlur = Vector2.Zero;
        float mFilterDistance = 5.0f;
        float mFilterAngle = 90.0f;

        /// <summary>
        /// The new field takes the old one's parent, appended through AddChild rather than placed
        /// at the old index, and copies format, multiline, anti-spill, size, filters and HTML text.
        /// The old field is only detached.
        /// </summary>
        public static CSTextfield Wrap(Textfield tf)
        {
            CSTextfield csTf = new CSTextfield();
            if (tf.Parent != null)
            {
                DisplayObjectContainer parent = tf.Parent;
                tf.Parent.RemoveChild(tf);
                parent.AddChild(csTf);
            }
            csTf.TextFormat = tf.TextFormat;
            csTf.Multiline = tf.Multiline;
            csTf.AntiSpillType = tf.AntiSpillType;
            csTf.Width = tf.Width;
            csTf.Height = tf.Height;
            csTf.Filters = tf.Filters;
            csTf.HtmlText = tf.HtmlText;
            return csTf;
        }

        /// <summary>
        /// Chained constructors supply a default size of 18, a default font name and a default
        /// colour.
        /// </summary>
        public CSTextfield() : this(18) { }
        public CSTextfield(int size) : this(size, "Montserrat-Regular") { }
        public CSTextfield(int size, string font) : this(size, font, 0x292C44) { }

        public CSTextfield(int size, string font, uint color) : base()
        {
            TextFormat format = new TextFormat()
            {
                FontName = font,
                FontSize = size,
                Color = color,
                Align = TextFormatAlign.Center,
                Valign = TextFormatVAlign.Middle
            };

            this.Width = 100;
            this.Height = 50;

            Multiline = true;
            AntiSpillType = AntiSpillType.Normal;
            TextFormat = format;

            // Each field copies the static DebugShowAllBounds once, here; changing the static
            // later does not affect existing fields.
            mDebugShowBounds = DebugShowAllBounds;

            TextChanged += (sender, args) =>
            {
            };
            // The debug outline lives in the parent rather than in this field, so leaving the
            // stage is where it gets removed.
            RemovedFromStage += OnRemovedFromStage;
        }
        
        /// <summary>
        /// Stores a null key as empty, localizes, upper-cases if asked, then writes to HtmlText for
        /// Dynamic fields and to base.Text for every other type. Example: with IsLocalized false,
        /// SetText("{0} of {1}", 3, 5) goes through string.Format and shows "3 of 5".
        /// </summary>
        public void SetText(string text, params object[] param)
        {
            RawText = text ?? string.Empty;
            TextParameters = param;
            
            // Localize receives the original text, so a null text yields an empty string.
            var locStr = IsUpperCase ? Localize(text, param).ToUpper() : Localize(text, param);
            if (TextfieldType == TextfieldType.Dynamic)
            {
                HtmlText = locStr;
            }
            else
            {
                base.Text = locStr;
            }
        }

        /// <summary>
        /// Works on a clone, so the final assignment hands Filters a new array. The first filter
        /// whose ID matches is replaced, otherwise the filter is appended. Example: [A(id 1), B(id
        /// 2)] with C(id 2) gives [A, C]; with D(id 3) it gives [A, B, D].
        /// </summary>
        public void UpdateFilter<T>(T filter) where T : Filter
        {
            Filter[] filters = (Filter[])Filters.Clone();
            bool isSet = false;
            for (var i = 0; i < filters.Length; ++i)
            {
                if (Filters[i].ID == filter.ID)
                {
                    filters[i] = filter;
                    isSet = true;
                    break;
                }
            }
            if (!isSet)
            {
                int len = filters.Length;
                Array.Resize(ref filters, len + 1);
                filters[len] = filter;
            }
            Filters = filters;
        }

        void RefreshText()
        {
            // Nothing has been set yet, or an empty key was set, so there is nothing to rebuild.
            if (string.IsNullOrEmpty(RawText))
                return;

            SetText(RawText, TextParameters);
        }

        /// <summary>
        /// When localized, a string that parses as a double goes to FormatNumber, and any other
        /// string is looked up by casting RawText to LocId. When not localized, RawText is returned
        /// unchanged.
        /// </summary>
        string Localize(string loc)
        {
            double num;
            if (IsLocalized && double.TryParse(loc, out num))
                return GameApplication.Instance.World.GetLocalization().FormatNumber(loc);
            else if (IsLocalized)
                return GameApplication.Instance.World.GetLocalization().FormatString((LocId)RawText);
            else
                return RawText;
        }
        /// <summary>
        /// Null or empty text gives an empty string. With no parameters the one-argument overload
        /// is used; otherwise the localized lookup or string.Format receives the parameters.
        /// </summary>
        string Localize(string loc, params object[] param)
        {
            if (string.IsNullOrEmpty(loc))
                return string.Empty;

            if (param == null || param.Length == 0)
                return Localize(loc);

            if (IsLocalized)
                return GameApplication.Instance.World.GetLocalization().FormatString((LocId)RawText, param);

            return string.Format(RawText, param);
        }

        /// <summary>
        /// Calls to this method are compiled in only when ENABLE_UI_DEBUGGING is defined.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_UI_DEBUGGING")]
        void CheckMinimumFontSize()
        {
            if(AntiSpillType != AntiSpillType.Normal)
                return;

            if (mBelowMinimum)
                return;

            // Takes the digits of the first <font size="N"> tag in the HTML; for example '<font
            // size="12">Hi</font>' yields "12", below the default minimum of 18.
            var validHtml = System.Text.RegularExpressions.Regex.Match(HtmlText, @"(?<=<font size=\"")[0-9]*(?="">)").Value;
            if (!string.IsNullOrEmpty(validHtml))
            {
                int fontSize = int.Parse(validHtml);
                if (fontSize < MinimumFontSize)
                {
                    // Flagged so later checks return early until the HtmlText setter receives new
                    // text.
                    mBelowMinimum = true;

                    var tempSpillType = AntiSpillType;
                    AntiSpillType = AntiSpillType.None;

                    LogUtils.Error($"Minimum Size warning. Dropping fontsize from {TextFormat.FontSize}px -> ${fontSize}px. Minimum fontsize is set at {MinimumFontSize}.");

                    if (false == GameApplication.Instance.Context.IsOnExecutingThread)
                    {
                        GameApplication.Instance.Context.Post(x => base.HtmlText = $"<font color='#FF0000'>{HtmlText}</font>", null);
                        AntiSpillType = tempSpillType;
                    }
                    else
                    {
                        base.HtmlText = $"<font color='#FF0000'>{HtmlText}</font>";
                        AntiSpillType = tempSpillType;
                    }
                }
            }
        }

        // debugging
        public string DebugFilterColor { get { return mFilterColor.ToString("x8"); } set { mFilterColor = Convert.ToUInt32(value, 16); } }
        /// <summary>
        /// Unlike DebugFilterColor, these setters rebuild the debug shadow at once through
        /// RefreshFilter.
        /// </summary>
        public float DebugFilterStrength { get => mFilterStrength; set { mFilterStrength = value; RefreshFilter(); } }
        public Vector2 DebugFilterBlur { get => mFilterBlur; set { mFilterBlur = value; RefreshFilter(); } }
        public float DebugFilterDistance { get => mFilterDistance; set { mFilterDistance = value; RefreshFilter(); } }
        public float DebugFilterAngle { get => mFilterAngle; set { mFilterAngle = value; RefreshFilter(); } }

        void RefreshFilter()
        {
            // Does nothing while UseDefaultShadow reports true.
            if (UseDefaultShadow)
                return;

            UpdateFilter(new DropShadowFilter(Color32.FromARGB(mFilterColor), mFilterDistance, mFilterAngle, mFilterStrength, false));
        }

        public static bool DebugShowAllBounds { get; set; }
        bool mDebugShowBounds = false;
        /// <summary>
        /// Only a change redraws or removes the outline.
        /// </summary>
        public bool DebugShowBounds { get => mDebugShowBounds; set { if (mDebugShowBounds == value) return; mDebugShowBounds = value; RefreshDebugBounds(); } }

        Sprite mDebugBoundsContainer;
        /// <summary>
        /// Draws a 1-pixel red rectangle of the field's Width and Height into a reused sprite at
        /// the field's X and Y. It is inserted into the parent at this field's index, directly
        /// below the field in drawing order. With no parent the sprite is drawn but never attached.
        /// </summary>
        void RefreshDebugBounds()
        {
            if (mDebugShowBounds)
            {
                if (mDebugBoundsContainer == null)
                {
                    mDebugBoundsContainer = new Sprite();
                    mDebugBoundsContainer.Name = this.Name + "_bounds";
                }

                mDebugBoundsContainer.Graphics.Clear();
                mDebugBoundsContainer.Graphics.LineStyle(0xFF0000, 1f);
                mDebugBoundsContainer.Graphics.MoveTo(0, 0);
                mDebugBoundsContainer.Graphics.LineTo(Width, 0);
                mDebugBoundsContainer.Graphics.LineTo(Width, Height);
                mDebugBoundsContainer.Graphics.LineTo(0, Height);
                mDebugBoundsContainer.Graphics.LineTo(0, 0);
                mDebugBoundsContainer.X = X;
                mDebugBoundsContainer.Y = Y;
                LogUtils.Assert(Parent != null, "No parent available for " + Name + ". Unable to generate debug bounds.");
                Parent?.AddChildAt(mDebugBoundsContainer, Parent.GetChildIndex(this));
            }
            else
            {
                RemoveDebugBounds();
            }
        }
        /// <summary>
        /// Detaches the outline from its parent and drops it, so the next RefreshDebugBounds builds
        /// a fresh sprite.
        /// </summary>
        void RemoveDebugBounds()
        {
            if (mDebugBoundsContainer != null)
            {
                mDebugBoundsContainer.Parent?.RemoveChild(mDebugBoundsContainer);
                mDebugBoundsContainer = null;
            }
        }

        private void OnRemovedFromStage(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so the outline is cleaned up only on the first
            // removal from stage.
            RemovedFromStage -= OnRemovedFromStage;
            RemoveDebugBounds();
        }
    }
}
