/*
 * Drives a character's stats HUD on an SWF view: a segmented health bar, a radial action meter, a
 * protection bar, a row of status-effect icons and an optional animated arrow. OnSetupView must
 * run first, because it binds mView and builds the health bar, the radial and the arrow that the
 * setters and modifier methods use. Percentages are clamped to 0..1 before they reach the widgets.
 * Each change to the icon list or to protection visibility re-lays out the icons and then the
 * arrow, which sits at the first icon's height. Touch hold and tap on the view are forwarded as
 * events, and hold is suppressed while an info popup or a tutorial is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.APCharacterStats;
using UserInterface;
using static UserInterface.UIUtils;
using Vector2 = Ixtarex.Engine.Vector2;

namespace Game.Components.UI {
    /// <summary>
    /// Links this controller to SwfCharacterStatsHudView, and OnSetupView casts the view it
    /// receives to that type.
    /// </summary>
    [AssociatedView(typeof(SwfCharacterStatsHudView))]
    public class APCharacterStatsHudController : HudController {

        /// <summary>
        /// Null until OnSetupView. ProtectionVisible and GetBounds allow for that, but the other
        /// members expect it to be set.
        /// </summary>
        private SwfCharacterStatsHudView mView = null;
        /// <summary>
        /// Animates the HP clip against HPGuide, filling from the left.
        /// </summary>
        private SwfDelayedProgressBar mHealthBar;
        /// <summary>
        /// Radial action meter built from the Main, Empty and Full parts of the Action clip.
        /// </summary>
        private SwfDelayedProgressRadial mTurnRadial;
        /// <summary>
        /// Created hidden by GenerateAnimatedArrow and added as a child of the view.
        /// </summary>
        private AnimatedArrow mAnimatedArrow;

        private bool renderTopMost;
        public bool RenderTopMost {
            get {
                return renderTopMost;
            }

            // Adds the view to, or removes it from, the topmost render list of the world's global
            // SWF component before storing the flag. This runs even when the value is unchanged.
            set {
                var legoSWFComponent = Ixtarex.Engine.GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
                if (value) {
                    legoSWFComponent.AddToTopmostRenderList(mView);
                } else {
                    legoSWFComponent.RemoveFromTopmostRenderList(mView);
                }
                renderTopMost = value;
            }
        }

        // Health
        private List<Segment> SegmentsMCList { get; } = new List<Segment>();

        /// <summary>
        /// The health bar is split into this many equal parts, with divider clips drawn between
        /// them.
        /// </summary>
        private int mNumberSegments = 2;
        public int NumberSegments {
            get {
                return mNumberSegments;
            }
            set {
                // Values below 1 become 1, which keeps RefreshSegments from dividing by zero.
                // Example: setting 0 stores 1 and draws no dividers.
                value = GameMath.Max(1, value);
                if(mNumberSegments != value) {
                    mNumberSegments = value;
                    RefreshSegments();
                }
            }
        }
        /// <summary>
        /// Defaults to 0.3, on the same 0..1 scale as HealthPercentage.
        /// </summary>
        public float HPLowThreshold { get; set; } = 0.3f;

        private float mHealthPercentage = 0f;
        public float HealthPercentage {
            get {
                return mHealthPercentage;
            }
            set {
                if(mHealthPercentage != value) {
                    // The stored value is clamped, and the bar is then moved with UpdateProgress
                    // and 150, whereas setup uses SetProgress with 0.
                    mHealthPercentage = GameMath.Clamp(0f, 1f, value);
                    mHealthBar.UpdateProgress(mHealthPercentage, 150);
                }
            }
        }

        // Action
        public static readonly Color32 kActionColor = new Color32(0x00, 0xC7, 0xFC, 0xFF);
        public static readonly Color32 kColorGreen = new Color32(0x57, 0xDD, 0x00, 0xFF);
        public static readonly Color32 kColorYellow = new Color32(0xFF, 0xD3, 0x1A, 0xFF);
        public static readonly Color32 kColorRed = new Color32(0xDD, 0x1A, 0x21, 0xFF);
        public static readonly Color32 kProtectionColor = new Color32(0xC9, 0x45, 0xE5, 0xFF);

        private float mActionPercentage = 0f;
        public float ActionPercentage {
            get {
                return mActionPercentage;
            }
            set {
                if(mActionPercentage != value) {
                    var lastPercentage = mActionPercentage;
                    mActionPercentage = GameMath.Clamp(0f, 1f, value);
                    // Coming from a full meter, the new value goes through SetProgress with 0;
                    // otherwise it goes through UpdateProgress with 150. Example: 1.0 to 0.2 takes
                    // the first path, and 0.4 to 0.6 takes the second.
                    if(lastPercentage >= 1f) {
                        mTurnRadial.SetProgress(mActionPercentage, 0);
                    } else {
                        mTurnRadial.UpdateProgress(mActionPercentage, 150);
                    }
                }
            }
        }

        // Protection
        private float mProtectionPercentage = 0f;
        public float ProtectionPercentage {
            get {
                return mProtectionPercentage;
            }
            set {
                if(mProtectionPercentage != value) {
                    mProtectionPercentage = GameMath.Clamp(0f, 1f, value);
                    // The protection bar has no progress widget and is sized directly by
                    // SetBarValue.
                    SetBarValue(mView.Protection, mProtectionPercentage);
                }
            }
        }

        /// <summary>
        /// OnHoldMinifig is raised from OnHold, and OnMinifigTap is raised from OnTap.
        /// </summary>
        public event Action OnHoldMinifig, OnMinifigTap;
        /// <summary>
        /// Holds one controller per status-effect type, and its order is the left-to-right order of
        /// the icons.
        /// </summary>
        private List<BuffUIController> BuffsList { get; } = new List<BuffUIController>();

        // Modifiers
        public void AddOrUpdateModifier(ActiveStatusEffect effect, int numStacks)
        {
            // A duration of zero removes the icon for that type instead of adding or updating it.
            if (effect.Duration == 0)
            {
                RemoveModifier(effect.Data.Type);
                return;
            }

            // Effects are matched by Data.Type, so a second effect of the same type updates the
            // existing icon instead of adding another.
            var buffController = BuffsList.FirstOrDefault(x => x.Type == effect.Data.Type);
            if (buffController == null)
            {
                buffController = new BuffUIController(effect.Data);
                BuffsList.Add(buffController);
                // New icons go onto the view's display list, and PositionModifierIcons places them
                // afterwards.
                mView.AddChild(buffController.Icon);
            }
            buffController.Amount = numStacks;
            buffController.Duration = effect.Duration;

            PositionModifierIcons();
        }

        public void RemoveModifier(StatusEffectType type)
        {
            // A type with no icon is ignored.
            var buffController = BuffsList.Find(buff => buff.Type == type);
            if (buffController != null) {
                mView.RemoveChild(buffController.Icon);
                BuffsList.Remove(buffController);
                PositionModifierIcons();
            }
        }

        public void HighlightEffectType(StatusEffectType type) {
            var buffController = BuffsList.Find(buff => buff.Type == type);
            if (buffController != null) {
                // Replays the shine on the matching icon, and does nothing if there is none.
                buffController.Icon.RetriggerShine();
            }
        }

        public void SetPosition(Vector2 position, Vector2 uiOffset = new Vector2()) {
            mView.X = position.X + uiOffset.X;
            mView.Y = position.Y + uiOffset.Y;
        }

        public Rectangle GetBounds() {
            // Returns an empty Rectangle before the view is bound.
            return mView?.AbsoluteBounds ?? new Rectangle();
        }

        public void SetValues(float hp, float action) {
            HealthPercentage = hp;
            ActionPercentage = action;
        }

        public void SetValues(float hp, float action, float protection) {
            SetValues(hp, action);
            ProtectionPercentage = protection;
        }

        /// <summary>
        /// Deselecting returns the backer to Unselected only if it still shows Selected, so a
        /// Targeted backer keeps its state.
        /// </summary>
        public void SetSelected(bool selected) {
            if (selected) {
                mView.Backer.GotoAndStop("Selected");
            } else if(mView.Backer.CurrentLabel == "Selected") {
                mView.Backer.GotoAndStop("Unselected");
            }
            // The selected overlay on the action meter follows the flag in both cases.
            mView.Action.Selected.Visible = selected;
        }

        public void SetTargeted(bool targeted) {
            if (targeted) {
                mView.Backer.GotoAndStop("Targeted");
            } else if (mView.Backer.CurrentLabel == "Targeted") {
                mView.Backer.GotoAndStop("Unselected");
            }
        }

        public bool ProtectionVisible {
            get {
                return mView?.Protection?.Visible ?? false;
            }
            set {
                if(mView != null) {
                    mView.Protection.Visible = value;
                    mView.ProtectionBG.Visible = value;
                    // Icons sit higher while the protection bar is shown, so they are re-laid out.
                    PositionModifierIcons();
                }
            }
        }

        public bool ArrowVisible {
            get => mAnimatedArrow?.Visible ?? false;
            set {
                if (mAnimatedArrow != null) {
                    mAnimatedArrow.Visible = value;
                    // PositionArrow returns early while the arrow is hidden, so the arrow is
                    // placed here once shown, and it plays only when shown.
                    PositionArrow();
                    if(value) mAnimatedArrow.Play();
                }
            }
        }

        /// <summary>
        /// Builds the widgets and zeroes them, hides protection, draws the dividers, attaches the
        /// touch handlers and anchors the view at the horizontal centre and the bottom. The arrow
        /// is created last.
        /// </summary>
        protected override void OnSetupView(IUIView view) {
            mView = view as SwfCharacterStatsHudView;
            mHealthBar = new SwfDelayedProgressBar(mView.HPGuide, mView.HP) { Direction = SwfDelayedProgressBar.FillDirection.Left };
            mTurnRadial = new SwfDelayedProgressRadial(mView.Action.Main, mView.Action.Empty, mView.Action.Full);

            // Initialize values (default false)
            mHealthBar.SetProgress(0f, 0);
            mTurnRadial.SetProgress(0f, 0);
            SetBarValue(mView.Protection, 0f);
            // The arrow does not exist yet, so the PositionArrow call reached through this setter
            // returns at once.
            ProtectionVisible = false;
            mView.Action.Selected.Visible = false;
            // The NumberSegments setter refreshes only on a change, so the default of 2 is drawn
            // here.
            RefreshSegments();

            mView.TouchHold += OnHold;
            mView.TouchTap += OnTap;

            mView.Anchor(HorizontalAnchor.Center, 0.0f);
            mView.Anchor(VerticalAnchor.Bottom, 0.0f);

            GenerateAnimatedArrow();
        }

        private void GenerateAnimatedArrow() {
            // Starts hidden, so the ArrowVisible = false below neither positions nor plays it.
            mAnimatedArrow = new AnimatedArrow() { Visible = false };
            mView.AddChild(mAnimatedArrow);
            PositionArrow();
            ArrowVisible = false;
        }

        private void SetBarValue(SwfMovieClip bar, float percentage) {
            // Width is the guide width times the fraction, with a floor of 1, and at that floor
            // the bar is made transparent. Example: guide 200 and 0.25 give width 50 and alpha 1,
            // while 0 gives width 1 and alpha 0.
            bar.Width = Math.Max(1f, mView.Guide.Width * percentage);
            bar.Alpha = bar.Width > 1 ? 1 : 0;
            // Aligns the bar's left edge with the guide.
            bar.X = bar.X = mView.Guide.X;
        }

        private void RefreshSegments() {
            // Old dividers are removed first so that repeated calls don't stack them.
            RemoveSegments();

            // Example: guide width 300 with 3 segments gives a size of 100 and dividers at HP.X +
            // 100 and HP.X + 200, which is NumberSegments - 1 of them.
            var segmentSize = mView.Guide.Width / NumberSegments;

            for (int i = 1; i < NumberSegments; i++) {
                var segment = new Segment() { Y = mView.HP.Y, X = mView.HP.X + i * segmentSize};
                // Centres each divider vertically on the HP clip.
                segment.Y = segment.Y + ((mView.HP.Height - segment.Height) / 2);
                // Inserted directly above HP, so each divider draws over the fill but below the
                // clips that were already above HP.
                mView.AddChildAt(segment, mView.GetChildIndex(mView.HP) + 1);
                SegmentsMCList.Add(segment);
            }
        }

        private void PositionModifierIcons() {
            var modifierIcons = GetModifierIcons().ToList();

            // The row is centred on x = 0 by starting at minus half the summed width. Example:
            // three icons 40 wide start at -60, which gives x values of -60, -20 and 20.
            var totalWidth = BuffsList.Sum(buff => buff.Icon.Width);
            var x = -totalWidth / 2f;

            for (var i = 0; i < modifierIcons.Count; i++) {
                modifierIcons[i].X = x;
                // Y is -75 while protection is shown and -65 otherwise.
                modifierIcons[i].Y = ProtectionVisible ? -75 : -65;
                x += modifierIcons[i].Width;
            }

            // The arrow follows the first icon's Y, so it is repositioned after the icons.
            PositionArrow();
        }

        private void PositionArrow() {
            if (mAnimatedArrow == null || !mAnimatedArrow.Visible) {
                return;
            }

            mAnimatedArrow.X = 0;
            // With no icons, the arrow sits at y = 0.
            mAnimatedArrow.Y = GetModifierIcons().FirstOrDefault()?.Y ?? 0;
        }

        /// <summary>
        /// Yields the icons lazily, in BuffsList order.
        /// </summary>
        private IEnumerable<Modifiers> GetModifierIcons() {
            foreach(var buff in BuffsList) {
                yield return buff.Icon;
            }
        }

        private void RemoveSegments() {
            // Each divider is detached from whatever parent it has, and then the list is emptied.
            SegmentsMCList.ForEach(segment => segment.Parent?.RemoveChild(segment));
            SegmentsMCList.Clear();
        }

        private void OnHold(object sender, TouchEventArgs touchEvent) {
            //Disallow interaction if Hero Info popup is up or tutorial is in the way
            if(UIPopupManager.Instance.TopPopup is APInfoPopupController 
                || TutorialManager.Instance.IsTutorialActive) {
                return;
            }

            this.OnHoldMinifig?.Invoke();
        }

        /// <summary>
        /// Taps are forwarded without the popup and tutorial checks that hold applies.
        /// </summary>
        private void OnTap(object sender, TouchEventArgs touchEvent) {
            this.OnMinifigTap?.Invoke();
        }
    }
}
