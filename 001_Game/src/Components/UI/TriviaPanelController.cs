/*
 * Runs a right-hand side panel that shows one minifig's bio above a scrollable list of its trivia
 * entries, with locked entries greyed out and hidden. The constructor creates the view, and Init
 * adds it to the popup layer, wires the close button, prepares the list and starts the panel
 * hidden. SetData looks up the minifig, stores its trivia in mListData and places the bio divider,
 * and FitListToAvailableSpace then sizes the list, mask and scroll bar to the space between that
 * divider and the footer. Show subscribes to stage resizes so the panel refits itself, and Hide
 * unsubscribes. The list callbacks and the scroll bar sizing all read mListData, so SetData must
 * run before items are populated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

using Game.Utils;

using SwfInterface.TriviaPanel;
using TriviaPanel = SwfInterface.TriviaPanel;

using UserInterface;


namespace Game.Components.UI
{
    public class TriviaPanelController<T> : SidePanelControllerBase<T> where T : struct, IConvertible
    {
        /// <summary>
        /// Tag shared by every scroll bar fade tween, so that OnListScroll and OnListIdle can
        /// cancel a pending fade before starting a new one.
        /// </summary>
        const int kScrollTag = 54345;
        /// <summary>
        /// Boxes the enum and unboxes it to T, which only succeeds when T is that same enum type;
        /// any other T throws an InvalidCastException when this is read.
        /// </summary>
        override public T Type { get { return (T)(Object)MinifigDetailsMenuController.PanelType.Trivia; } }
        protected TriviaPanel.StatsList List { get { return View?.List; } }

        protected TriviaPanel.SwfTriviaPanelMenuView View { get; private set; }
        #region Member Variables

        private List<MinifigTriviaItem> mListData;
        private string mMinifigBio;
        protected string mStoreId;
        private TweenLite mAnimationTween;
        #endregion

        #region Constructor/Destructor

        public TriviaPanelController() : base()
        {
            // The view is created here, so Init and every later method can use it without a null
            // check.
            View = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<TriviaPanel.SwfTriviaPanelMenuView>();
        }
        #endregion

        #region Public Methods
        override public void Init()
        {
            UIRootNode.Instance.AddToLayer(UILayer.Popup, View);
            View.CloseBtn.ButtonTap += (x, y) => RaiseCloseEvent();

            SetupList();
            SetupLayout();

            // The panel starts parked off the right edge with alpha 0 and input disabled.
            Hide(false, null);
        }

        public void SetupLayout()
        {
            LayoutUtils.LegoAnchor(View, VerticalAnchor.Bottom, FreemiumBarBtm);
            LayoutUtils.LegoAnchor(View, HorizontalAnchor.Right,0f);
        }
        /// <summary>
        /// The default parameters let this method be called directly and also be attached as the
        /// StageResized handler.
        /// </summary>
        void ResizePanelToScreen(Object sender = null, EventArgs e = null)
        {
            float bgHeight = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
            View.BG.ResizeHeight(bgHeight);

            FitListToAvailableSpace();
        }

        protected virtual void FitListToAvailableSpace()
        {
            // For example, a divider at Y 120 with a height of 2 makes the list start at 132.
            var listStartY = View.Divider.Y + View.Divider.Height + 10f; // Start after bio divider
            // Continuing that example, a background 600 tall leaves 600 - (132 + 24) = 444 for the
            // list.
            var usableHeight = View.BG.Height - (listStartY + 24f); // 24f Account for footer height near bottom

            var outerBounds = List.OuterBounds;
            // Falls back to the outer bounds when the inner list has no valid bounds yet.
            var innerBounds = List.List.InnerBounds.IsValid ? List.List.InnerBounds : List.OuterBounds;

            // Reposition heights appropriately
            var layout = new VerticalLayout();
            List.Y = listStartY;
            // Re-initialises the list with a fresh vertical layout each time it is fitted.
            List.Init(typeof(InfoListItem), layout);

            // The length is 0 when SetData has not yet supplied any trivia.
            List.DataLength = mListData?.Count ?? 0;
            outerBounds.Height = usableHeight;
            innerBounds.Height = usableHeight;
            List.OuterBounds = outerBounds;
            List.List.InnerBounds = innerBounds;
            List.List.ListPadding = new ListPadding(0f, 15f, 0f, 0f);

            // The mask, the scroll track and the list share one height and one top, so the scroll
            // thumb range lines up with the visible region.
            List.GetMask().Height = usableHeight;
            View.ScrollBar.BG.Height = usableHeight;
            View.ScrollBar.Y = listStartY;

            // The scroll bar is recomputed here because its view ratio depends on the OuterBounds
            // that were just changed.
            UpdateScrollBarHeight();
        }

        override public void SetData(string storeId)
        {
            mStoreId = storeId;
            MinifigItem minfig = GameDatabase.Instance.TryGetMinifigItem(mStoreId);
            // Falls back to an empty bio when no minifig matches the id.
            mMinifigBio = minfig?.MinifigBioLoc ?? string.Empty;
            // Heights set when we call SetBio()

            mListData = GetTrivia(mStoreId);
            List.ListPadding = new ListPadding(0, 10);
            List.DataLength = mListData.Count;

            // SetBio moves the divider and then refits the list below it.
            SetBio(mMinifigBio);

            UpdateScrollBarHeight();
            // Puts the scroll thumb back at the top for the new minifig.
            UpdateScrollBarPosition(0);

            View.TitleTF.SetText(minfig?.MinifigNameLoc);
        }

        override public void Hide(bool animate, Action callback = null)
        {
            // Stops any running slide so that the tween below does not fight an earlier one.
            mAnimationTween?.Kill();

            var viewport = UIRootNode.Instance.LocalViewport;
            float freemiumBarHeight = 0;
            if (FreemiumBarController.Instance != null)
            {
                freemiumBarHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                viewport.Height -= freemiumBarHeight;
            }

            // A target x equal to the viewport width places the panel just past the right edge.
            float end = viewport.Width;

            if (animate)
            {
                mAnimationTween = TweenLite.To(View, 250, new TweenLiteArgs(
                    x: end, alpha: 0,

                    onComplete: (tween, param) =>
                    {
                        callback?.Invoke();
                    }
                ));
            }
            else
            {
                View.X = end;
                View.Alpha = 0;
                callback?.Invoke();
            }

            View.MouseEnabled = false;
            View.MouseChildren = false;
            IsVisible = false;

            // Detached while hidden, so a resize no longer refits the panel.
            View.Stage.StageResized -= ResizePanelToScreen;
        }

        override public void Show(bool animate, Action callback = null)
        {
            mAnimationTween?.Kill();
            var viewport = UIRootNode.Instance.LocalViewport;
            float freemiumBarHeight = 0;
            if (FreemiumBarController.Instance != null)
            {
                freemiumBarHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                viewport.Height -= freemiumBarHeight;
            }

            var inset = LayoutUtils.GetInsets();
            // For example, a viewport 1000 wide, a panel 300 wide and a right inset of 20 give a
            // target x of 680.
            float end = viewport.Width - View.Width - inset.Right;

            if (animate)
            {
                // Snaps to the hidden state first, so every animated show slides in from the right
                // edge with alpha 0.
                Hide(false);

                mAnimationTween = TweenLite.To(View, 250, new TweenLiteArgs(
                    x: end, alpha: 1,

                    onComplete: (tween, param) =>
                    {
                        callback?.Invoke();
                    }
                ));
            }
            else
            {
                View.X = end;
                View.Alpha = 1;
                callback?.Invoke();
            }

            View.MouseEnabled = true;
            View.MouseChildren = true;
            IsVisible = true;

            // Hide removes this handler, so each Show adds it once, and the direct call fits the
            // panel to the current screen at once.
            View.Stage.StageResized += ResizePanelToScreen;
            ResizePanelToScreen();
        }
        #endregion

        #region Private Methods
        virtual protected void SetupList()
        {
            VerticalLayout layout = new VerticalLayout();
            List.Init(typeof(InfoListItem), layout);
            List.OnItemSet += OnListItemSet;
            List.OnScroll += OnListScroll;
            List.OnIdle += OnListIdle;

            // The scroll bar stays invisible until the list first scrolls.
            View.ScrollBar.Alpha = 0;
        }

        /// <summary>
        /// Populate an InfoListItem
        /// </summary>
        virtual protected void OnListItemSet(MovieClip sender, int index)
        {
            var listItem = sender as InfoListItem;
            // Relies on DataLength matching mListData.Count, so the index stays in range.
            var data = mListData[index];

            SetTrivia(listItem, data, index);
        }

        protected void UpdateScrollBarPosition(float percentage)
        {
            var scrollbar = View.ScrollBar;
            // Maps a 0 to 1 value onto the track; for example, a track at Y 0, 400 tall, with a
            // thumb 100 tall puts the thumb at Y 150 for 0.5.
            scrollbar.Bar.Y = scrollbar.BG.Y + (scrollbar.BG.Height - scrollbar.Bar.Height) * percentage;
        }
        protected void UpdateScrollBarHeight()
        {
            var scrollbar = View.ScrollBar;
            if (mListData == null || mListData.Count == 0)
            {
                scrollbar.Visible = false;
                return;
            }

            // The share of items currently displayed, clamped to the range 0 to 1.
            float percent = GameMath.Clamp01(List.GetDisplayedItems().Count() / (float)mListData.Count);
            // The visible height divided by the height of the displayed content.
            float viewRatio = List.OuterBounds.Height / List.GetDisplayedItems().GetAlignmentBounds(null).Height;

            // For example, 4 of 10 items displayed gives 0.4, and a view ratio of 0.5 makes the
            // thumb 0.4 of the track height.
            scrollbar.Bar.ResizeHeight(GameMath.Min(percent, viewRatio) * scrollbar.BG.Height);
            // Shown when not every item is displayed or when the content is taller than the view.
            scrollbar.Visible = !(float.IsNaN(percent) || percent == 1) || viewRatio < 1;
        }
        protected void OnListScroll(CSScrollEventArgs obj)
        {
            // Cancels any pending fade-out so the bar stays visible while the list scrolls.
            TweenMax.KillAllByTag(kScrollTag);

            View.ScrollBar.Alpha = 1;
            UpdateScrollBarPosition(obj.Percent);
        }
        protected void OnListIdle()
        {
            TweenMax.KillAllByTag(kScrollTag);

            // Fades the bar out over 500 after a delay of 500, unless a new scroll kills the tween
            // first.
            TweenLite.To(View.ScrollBar, 500, new TweenLiteArgs()
            {
                Delay = 500,
                Alpha = 0,
            }, kScrollTag);
        }
        private void SetBio(string text)
        {
            View.BioTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            View.BioTF.SetText(text);

            const float kBioHeightMin = 100;

            // The bio reserves at least 100 of height, and the divider sits 10 below it, which
            // keeps the list's start stable for short bios.
            View.Divider.Y = View.BioTF.Y + Math.Max(View.BioTF.Height, kBioHeightMin) + 10;
            View.SetInfo.Visible = false;

            FitListToAvailableSpace();
        }
        private void SetTrivia(InfoListItem target, MinifigTriviaItem data, int index)
        {
            target.DescTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            // Entries are shown with 1-based numbers.
            target.IndexTF.SetText(index + 1);

            // Reveal this data if the player owns the minifig.
            if (data.GetIsUnlockedForMinifig(mStoreId))
            {
                target.NumberIcon.Alpha = target.DescTF.Alpha = 1;
                target.TitleTF.SetText(data.Title);
                target.DescTF.SetText(data.Description);
                target.Lock.Visible = false;
            }
            else
            {
                // Otherwise, grey out the textfields and display "? ? ?" with the locked hint.
                target.NumberIcon.Alpha = target.DescTF.Alpha = 0.5f;
                target.TitleTF.SetText("? ? ?");
                target.DescTF.SetText(data.LockedLoc);
                target.Lock.Visible = true;
            }
        }

        private string GetBio(string storeId)
        {
            var data = GameDatabase.Instance.TryGetMinifigItem(storeId);
            // Returns a message naming the store id when no minifig is found.
            return data?.MinifigBioLoc ?? "Unable to find Bio for -> " + storeId + ". Please setup their xlsx.";
        }

        private List<MinifigTriviaItem> GetTrivia(string storeId)
        {
            var data = GameDatabase.Instance.TryGetMinifigItem(storeId);
            // Returns an empty list rather than null for an unknown minifig.
            return data?.Trivia ?? new List<MinifigTriviaItem>();
        }
        #endregion

        #region Events and Registration
        public override void OnDestroy()
        {
            base.OnDestroy();

            // Kills any running slide so that its callback cannot fire after the view is removed.
            mAnimationTween?.Kill();
            View.Stage.StageResized -= ResizePanelToScreen;
            UIRootNode.Instance.RemoveFromLayer(UILayer.Popup, View);
        }
        #endregion
    }
}
