/*
 * Shows a small info popup next to an on-screen anchor point and fades it away after a timer.
 * Callers store an anchor point with SetAlignment, then pick the content with one of the Create
 * methods: a title-only popup or an ability popup. The content is built and positioned at once if
 * the view is already live; otherwise OnSetupView does it. SetPosition converts the stored global
 * point into the view's space, offsets it by the popup size, and clamps it inside the viewport
 * minus safe-area insets. Stage touches drive dismissal: a touch begin can pop the popup, and a
 * touch end restarts the timer that tweens alpha to zero and then pops.
 */
using System;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using SwfInterface;
using SwfInterface.APInfoPopupView;
using UserInterface;
using TweenLite = UserInterface.TweenLite;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfAPInfoPopupView))]
    public class APInfoPopupController : PopupController
    {
        public enum HAlignment
        {
            Center,
            Left,
            Right
        }

        public enum VAlignment
        {
            Center,
            Above,
            Below,
        }

        /// <summary>
        /// Length passed to the alpha tween in StartFadeOut.
        /// </summary>
        private const int kFadeDuration = 200;

        /// <summary>
        /// When true, any stage touch begin pops the popup if it is topmost.
        /// </summary>
        public bool PopOnTouch { get; set; } = false;
        /// <summary>
        /// Duration given to the timer that each touch end creates. It stays 0 unless set;
        /// CreateNamePopup sets it to 1000.
        /// </summary>
        public int TimeUntilFade { get; set; } = 0;

        private SwfAPInfoPopupView mView;

        /// <summary>
        /// Current content, replaced by each Create call. OnViewDestroyed clears it, after which
        /// SetPosition and StartFadeOut return early.
        /// </summary>
        private BasicInfoPopup mPopup;
        private Timer mFadeTimer { get; set; }

        /// <summary>
        /// Global-space anchor point computed by SetAlignment. It stays at Vector2.Zero until
        /// SetAlignment is called.
        /// </summary>
        private Vector2 alignmentBounds { get; set; } = Vector2.Zero;
        private bool boundsAreLocal { get; set; } = false;

        /// <summary>
        /// Stored by SetAlignment, and read by SetPosition to choose which popup edge lands on the
        /// anchor point.
        /// </summary>
        private VAlignment VPositionType { get; set; } = VAlignment.Center;
        private HAlignment HPositionType { get; set; } = HAlignment.Center;

        public APInfoPopupController()
        {
        }

        /// <summary>
        /// Builds a title-only popup that pops on touch and fades after 1000. It calls OnTouchEnd
        /// directly so the fade timer starts without waiting for a touch, whether or not the view
        /// exists yet.
        /// </summary>
        public void CreateNamePopup(string title)
        {
            mPopup = new BasicInfoPopup(title);
            TimeUntilFade = 1000;
            PopOnTouch = true;
            // True only when the view exists and is not disposed; with a null view the comparison
            // is false, so building waits for OnSetupView.
            if (mView?.IsDisposed == false)
            {
                mPopup.SetViewData(mView);
                SetPosition();
            }
            OnTouchEnd();
        }

        /// <summary>
        /// Neither starts a fade timer nor changes PopOnTouch. A cooldown of -1 keeps the cooldown
        /// counter hidden.
        /// </summary>
        public void CreateMinifigAbilityPopup(string title, bool isPassive, string info = "", int cooldown = -1)
        {
            mPopup = new AbilityInfoPopup(title, isPassive, info, cooldown);
             if (mView?.IsDisposed == false)
            {
                mPopup.SetViewData(mView);
                SetPosition();
            }
        }

        public void CreateSetAbilityPopup(string title, string info = "")
        {
            // Uses the set constructor, so IsPassive and IsSet are both true and Cooldown is -1.
            mPopup = new AbilityInfoPopup(title, true, true, info);
            if (mView?.IsDisposed == false)
            {
                mPopup.SetViewData(mView);
                SetPosition();
            }
        }

        /// <summary>
        /// Only records the anchor point and alignment; nothing moves until SetPosition runs, so
        /// call this before the content is built. Example: Left=100, Width=40, Center, offset.X=5
        /// gives x=100+20+5=125. Above uses the top edge, Below the bottom edge, and Center the
        /// vertical middle.
        /// </summary>
        public void SetAlignment(HAlignment hAlign, VAlignment vAlign, Rectangle anchorBounds, Vector2 offset)
        {
            float x;
            switch(hAlign)
            {
                case HAlignment.Left:
                    x = anchorBounds.Left + offset.X;
                    HPositionType = HAlignment.Left;
                    break;
                case HAlignment.Right:
                    x = anchorBounds.Right + offset.X;
                    HPositionType = HAlignment.Right;
                    break;
                default:
                    x = anchorBounds.Left + anchorBounds.Width/2 + offset.X;
                    HPositionType = HAlignment.Center;
                    break;
            }

            float y;
            switch(vAlign)
            {
                case VAlignment.Above:
                    y = anchorBounds.Top + offset.Y;
                    VPositionType = VAlignment.Above;
                    break;
                case VAlignment.Below:
                    y = anchorBounds.Bottom + offset.Y;
                    VPositionType = VAlignment.Below;
                    break;
                default:
                    y = anchorBounds.Top + anchorBounds.Height/2 + offset.Y;
                    VPositionType = VAlignment.Center;
                    break;
            }

            alignmentBounds = new Vector2(x, y);
        }

        /// <summary>
        /// Pins the view to the top-left at 0 so SetPosition can set X and Y directly. It builds
        /// content if a Create call came first; SetPosition returns when there is none yet. It then
        /// hooks the stage touches and the view's Pop.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfAPInfoPopupView;
            mView.Anchor(HorizontalAnchor.LEFT, 0);
            mView.Anchor(VerticalAnchor.TOP, 0);
            mView.OverlayCloseable = true;

            mPopup?.SetViewData(mView);
            SetPosition();

            mView.Stage.TouchBegin += OnTouchBegin;
            mView.Stage.TouchEnd += OnTouchEnd;
            mView.Pop += OnViewDestroyed;
        }

        /// <summary>
        /// Resets the view to 0,0 before GlobalToLocal so the converted point is not skewed by an
        /// earlier placement. Vertically, Above puts the popup's bottom edge at the point, Below
        /// its top edge, and Center its middle. Horizontally, Left and Right both subtract the full
        /// width, so the right edge lands at the point, shifted by the left or right inset. Center
        /// example: point X=300, width 120 gives X=240.
        /// </summary>
        private void SetPosition()
        {
            if(mPopup == null)
                return;

            mView.X = 0;
            mView.Y = 0;
            Vector2 adjustedPosition = mView.GlobalToLocal(alignmentBounds);
            LegoSafeAreaInsets insets = LayoutUtils.GetInsets();

            switch(VPositionType)
            {
                case VAlignment.Above:
                    mView.Y = adjustedPosition.Y - mPopup.Bounds.Height;
                    break;
                case VAlignment.Below:
                    mView.Y = adjustedPosition.Y;
                    break;
                default:
                    mView.Y = adjustedPosition.Y - mPopup.Bounds.Height/2;
                    break;
            }
            
            switch (HPositionType)
            {
                case HAlignment.Left:
                    mView.X = adjustedPosition.X - mPopup.Bounds.Width + insets.Left;
                    break;
                case HAlignment.Right:
                    mView.X = adjustedPosition.X - mPopup.Bounds.Width - insets.Right;
                    break;
                default:
                    mView.X = adjustedPosition.X - mPopup.Bounds.Width/2;
                    break;
            }

            // make sure the position is within the bounds
            if(mView.X < insets.Left)
            {
                mView.X = insets.Left;
            }
            else if (mView.X + mPopup.Bounds.Width > mView.LayerMgr.LocalViewport.Width - insets.Left - insets.Right)
            {
                // The right clamp subtracts both insets. Example: viewport 1000, width 200, insets
                // 40 and 40 gives X=720.
                mView.X = mView.LayerMgr.LocalViewport.Width - mPopup.Bounds.Width - insets.Left - insets.Right;
            }

            if(mView.Y < insets.Top)
            {
                mView.Y = insets.Top;
            }
            else if(mView.Y + mPopup.Bounds.Height > mView.LayerMgr.LocalViewport.Height - insets.Bottom)
            {
                // The bottom clamp subtracts only the bottom inset. Example: viewport 800, height
                // 100, bottom inset 30 gives Y=670.
                mView.Y = mView.LayerMgr.LocalViewport.Height - mPopup.Bounds.Height - insets.Bottom;
            }
        }

        private void OnTouchBegin(object sender, TouchEventArgs touchEvent)
        {
            if(PopOnTouch)
            {
                PopIfTopmost();
            }
        }

        /// <summary>
        /// A new timer is created on every touch end, after the previous one is unhooked and stopped.
        /// StartFadeOut then unhooks and stops the latest timer.
        /// </summary>
        private void OnTouchEnd(object sender = null, TouchEventArgs touchEvent = null)
        {
            if(mFadeTimer != null)
            {
                mFadeTimer.Tick -= StartFadeOut;
                mFadeTimer.Stop();
            }
            // The optional parameters let CreateNamePopup call this without an event.
            mFadeTimer = new Timer(TimeUntilFade);
            mFadeTimer.Tick += StartFadeOut;
            mFadeTimer.Start();
        }

        /// <summary>
        /// Stops any pending fade timer and unhooks the stage and Pop handlers, so later touches no
        /// longer reach this controller.
        /// </summary>
        private void OnViewDestroyed(object sender, EventArgs args)
        {
            mFadeTimer?.Stop();

            mPopup = null;

            mView.Stage.TouchBegin -= OnTouchBegin;
            mView.Stage.TouchEnd -= OnTouchEnd;
            mView.Pop -= OnViewDestroyed;
        }

        /// <summary>
        /// Unhooks and stops the timer so one timer fades the popup at most once. It does nothing
        /// when the content was cleared or has no clip. Otherwise it tweens alpha to 0 and then
        /// pops if topmost.
        /// </summary>
        private void StartFadeOut(object sender=null, EventArgs e=null)
        {
            if(mFadeTimer != null)
            {
                mFadeTimer.Tick -= StartFadeOut;
                mFadeTimer.Stop();
            }

            if(mPopup?.BasePopupMC == null)
                return;

            TweenLite.To(mPopup.BasePopupMC, kFadeDuration, new TweenLiteArgs(alpha: 0f, onComplete: (x, y) => PopIfTopmost()));
        }

        /// <summary>
        /// Title-only content. SetViewData runs CreatePopup, then SetText, which ends in
        /// ResizePopup, so Bounds is sized before the controller's SetPosition reads it.
        /// </summary>
        private class BasicInfoPopup
        {
            public SwfMovieClip BasePopupMC {get; protected set;}
            public BasicPopupMovieClip BasicPopupMC {get => BasePopupMC as BasicPopupMovieClip;}
            /// <summary>
            /// The background-bounds clip whose Width and Height SetPosition uses for offsets and
            /// clamping. Subclasses return their own clip.
            /// </summary>
            public virtual BackerBoundsMovieClip Bounds {get => BasicPopupMC.BgBounds;}

            protected string TitleText { get; set; } = string.Empty;

            public BasicInfoPopup(string title)
            {
                TitleText = title;
            }

            public virtual void SetViewData(SwfAPInfoPopupView view)
            {
                CreatePopup(view);
                SetText();
            }

            protected virtual void CreatePopup(SwfAPInfoPopupView view)
            {
                // Clears any earlier popup clip so that switching content leaves a single popup in
                // the view.
                view.RemoveAllChildren();

                BasePopupMC = new BasicPopupMovieClip();
                view.AddChild(BasePopupMC);
            }

            protected virtual void SetText()
            {
                BasicPopupMC.TitleTF.Text = TitleText;
                ResizePopup();
            }

            protected virtual void ResizePopup()
            {
                // Pads both sides by the title's X. Example: TitleTF.X=10 and text width 80 give
                // width 100. Height is title Y plus text height plus 6.
                float textOffsetX = BasicPopupMC.TitleTF.X * 2;
                BasicPopupMC.ShortBackgroundNS.ResizeWidth(BasicPopupMC.TitleTF.RawTextField.TextWidth + textOffsetX);
                BasicPopupMC.ShortBackgroundNS.ResizeHeight(BasicPopupMC.TitleTF.Y + BasicPopupMC.TitleTF.RawTextField.TextHeight + 6);
                Bounds.Width = BasicPopupMC.ShortBackgroundNS.Width;
                Bounds.Height = BasicPopupMC.ShortBackgroundNS.Height;
            }
        }

        /// <summary>
        /// Ability content. Both frame and backer are chosen by IsSet first, then IsPassive, so a
        /// set popup always uses the set art.
        /// </summary>
        private class AbilityInfoPopup : BasicInfoPopup
        {
            private const string kActiveFrameLabel = "Active";
            private const string kPassiveFrameLabel = "Passive";
            private const string kSetFrameLabel = "Set";
            public AbilityPopupMovieClip AbilityPopupMC {get => BasePopupMC as AbilityPopupMovieClip;}
            public override BackerBoundsMovieClip Bounds {get => AbilityPopupMC.BgBounds;}
            public int Cooldown {get; private set;}
            public bool IsPassive {get; private set;}
            public bool IsSet {get; private set;}

            private string MainText { get; set; } = string.Empty;

            /// <summary>
            /// Set constructor; Cooldown is -1, so the counter stays hidden.
            /// </summary>
            public AbilityInfoPopup(string title, bool isPassive, bool isSet, string info) : base(title)
            {
                MainText = info;
                IsPassive = isPassive;
                IsSet = isSet;
                Cooldown = -1;
            }

            /// <summary>
            /// Minifig constructor; IsSet keeps its default false.
            /// </summary>
            public AbilityInfoPopup(string title, bool isPassive, string info, int cooldown) : base(title)
            {
                MainText = info;
                Cooldown = cooldown;
                IsPassive = isPassive;
            }

            public override void SetViewData(SwfAPInfoPopupView view)
            {
                base.SetViewData(view);
            }

            protected override void CreatePopup(SwfAPInfoPopupView view)
            {
                view.RemoveAllChildren();

                BasePopupMC = new AbilityPopupMovieClip();
                // Jumps to the frame for this popup type before the clip is added, then registers
                // the clip with the global component's topmost render list.
                BasePopupMC.GotoAndStop(GetFrameLabel());
                view.AddChild(BasePopupMC);

                LegoSWFComponent legoComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
                legoComponent.AddToTopmostRenderList(BasePopupMC);
            }

            protected override void SetText()
            {
                AbilityPopupMC.MessageTF.RawTextField.AntiSpillType = AntiSpillType.Normal;
                AbilityPopupMC.TitleTF.Text = TitleText;
                AbilityPopupMC.MessageTF.Text = MainText;
                // The counter shows only for active abilities with cooldown >= 0, but its text is
                // set even when hidden.
                AbilityPopupMC.Cooldown.Visible = !IsPassive && Cooldown >= 0;
                AbilityPopupMC.Cooldown.CountTF.SetText(Cooldown);

                // Places the cooldown counter 20 to the right of the end of the title text.
                AbilityPopupMC.Cooldown.X = AbilityPopupMC.TitleTF.X + AbilityPopupMC.TitleTF.TextWidth + 20;
                ResizePopup();
            }

            /// <summary>
            /// Resizes only the height of the chosen backer. Example: MessageTF.Y=50 and text
            /// height 60 give a backer of 150 and Bounds 160. Bounds keeps the clip's own width.
            /// </summary>
            protected override void ResizePopup()
            {
                SwfNineSlice backer = GetBacker();
                backer.ResizeHeight(AbilityPopupMC.MessageTF.Y + AbilityPopupMC.MessageTF.RawTextField.TextHeight + 40);
                Bounds.Height = backer.Height + 10;
            }

            private SwfNineSlice GetBacker()
            {
                if(IsSet)
                    return AbilityPopupMC.SetBackgroundNS;
                
                if(IsPassive)
                    return AbilityPopupMC.PassiveBackgroundNS;

                return AbilityPopupMC.ActiveBackgroundNS;
            }

            private string GetFrameLabel()
            {
                if(IsSet)
                    return kSetFrameLabel;

                if(IsPassive)
                    return kPassiveFrameLabel;

                return kActiveFrameLabel;
            }
        }
    }
}
