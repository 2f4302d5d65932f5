/*
 * Drives a minifig's stats side panel. The constructor creates the managed view and wires up the
 * close button and the list callbacks. Init puts the view on the HUD layer, anchors it and hides
 * it. SetData builds rows from GetAttributes: a header, primary stats, another header, then
 * secondary stats. The list then calls OnListItemSet for each visible row. Show and Hide slide and
 * fade the view horizontally. While it is shown, stage resizes run OnResize to fit the background,
 * list, mask and scroll bar to the screen height above the freemium bar. The scroll bar fades in
 * while scrolling and fades out when idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

using Ixtarex.Util;

using Game.Utils;

using Newtonsoft.Json.Linq;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Animation.Tween;

namespace Game.Components.UI
{
    using Ixtarex.Engine.UI.Flash.Display;
    using SwfInterface;
    using SwfInterface.StatsPanel;
    using Ixtarex.Engine;
    using UserInterface;

    public class StatsPanelController<T> : SidePanelControllerBase<T>
        where T : struct, IConvertible
    {
        /// <summary>
        /// Tag shared by the scroll-bar fade tweens, so KillAllByTag cancels only those tweens.
        /// </summary>
        private const int kScrollTag = 54345;

        private SwfStatsPanelMenuView mView;
        private List<StatsPanelData> mListData;
        private TweenLite mAnimationTween;
        /// <summary>
        /// Null when there is no view.
        /// </summary>
        private StatsList List => mView?.List;

        /// <summary>
        /// Special primary stats use this colour; every other stat row uses SecondaryStatTextColor.
        /// </summary>
        private Color32 PrimaryStatTextColor { get; set; } = ColorUtils.Color32FromRGB(0xF0C350, 255);
        private Color32 SecondaryStatTextColor { get; set; } = ColorUtils.Color32FromRGB(0xFFFFFF, 255);


        public override T Type => (T)(object)MinifigDetailsMenuController.PanelType.Stats;

        // constructors
        public StatsPanelController()
        {
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfStatsPanelMenuView>();
            mView.TitleTF.SetText(Localization.ENTRY.STATS_TITLE);

            // The scroll bar starts invisible and only shows while the list is scrolling.
            mView.ScrollBar.Alpha = 0;

            mView.CloseBtn.ButtonTap += (x, y) => RaiseCloseEvent();

            VerticalLayout l = new VerticalLayout()
            {
                VSpacing = 2
            };
            List.Init(typeof(StatsListItem), l, true);

            List.OnItemSet += OnListItemSet;
            List.OnScroll += OnListScroll;
            List.OnIdle += OnListIdle;

        }

        public override void Init()
        {
            // The view is added to the HUD and then hidden without animation, so it starts
            // off-screen at alpha 0 with input disabled.
            UIRootNode.Instance.AddToLayer(UILayer.Hud, mView, -1);

            SetupLayout();

            Hide(false);

        }
        public void SetupLayout()
        {
            mView.LegoAnchor(VerticalAnchor.Bottom, FreemiumBarBtm);
            mView.LegoAnchor(HorizontalAnchor.Right);
        }
        private void OnResize(object sender = null, EventArgs e = null)
        {
            // The available height is the scaled screen height minus the freemium bar, and the
            // list runs from its Y down to 24 above the bottom. A screen of 1000 and a bar of 80
            // give h = 920; with List.Y at 100, h2 = 920 - 124 = 796.
            var h = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;

            mView.BG.ResizeHeight(h);

            var h2 = h - (List.Y + 24f);

            Rectangle rect = List.OuterBounds;
            Rectangle inner2 = List.InnerBounds.IsValid ? List.InnerBounds : List.OuterBounds;

            rect.Height = h2;
            inner2.Height = h2;
            List.OuterBounds = rect;
            List.InnerBounds = inner2;
            // The mask is removed and added again so it matches the bounds that were just resized.
            List.RemoveMask();
            List.AddMask();

            mView.ScrollBar.BG.Height = h2;
            UpdateScrollBarHeight();
        }

        public override void SetData(string storeId)
        {
            // GetAttributes always returns a list, with header rows at least.
            mListData = GetAttributes(storeId);

            List.DataLength = mListData.Count;

            UpdateScrollBarHeight();
            UpdateScrollBarPosition(0);
        }

        void UpdateScrollBarPosition(float percentage)
        {
            SwfInterface.StatsPanel.ScrollBar barGroup = mView.ScrollBar;

            // Maps a percentage from 0 to 1 onto the track, from the track's top to its bottom
            // minus the thumb's height. With BG.Y 0, track height 500, thumb 100 and 0.5, the
            // thumb's Y is 200.
            barGroup.Bar.Y = barGroup.BG.Y + (barGroup.BG.Height - barGroup.Bar.Height) * percentage;
        }

        private void UpdateScrollBarHeight()
        {
            SwfInterface.StatsPanel.ScrollBar barGroup = mView.ScrollBar;
            
            // With no rows there is nothing to scroll, so the bar is hidden.
            if (mListData == null || mListData.Count == 0)
            {
                barGroup.Visible = false;
                return;
            }

            // The share of rows on screen, clamped to 0..1; 5 rows shown out of 20 gives 0.25.
            float percentDisplayed = GameMath.Clamp01(List.GetDisplayedItems().Count() / (float)mListData.Count);

            // The viewport height divided by the height the displayed rows take up, for example
            // 400 / 500 = 0.8. The thumb uses the smaller of the two ratios: min(0.25, 0.8) × a
            // track of 500 gives 125.
            float aBounds = List.OuterBounds.Height / List.GetDisplayedItems().GetAlignmentBounds().Height;

            barGroup.Bar.ResizeHeight(GameMath.Min(percentDisplayed, aBounds) * barGroup.BG.Height);

            // The bar is hidden when every row fits (the ratio is 1 or NaN). It stays visible when
            // the displayed rows are taller than the viewport: a ratio of 1 with aBounds at 0.8
            // still shows the bar.
            barGroup.Visible = !(float.IsNaN(percentDisplayed) || percentDisplayed == 1) || aBounds < 1;
        }

        void OnListScroll(UserInterface.CSScrollEventArgs obj)
        {
            // Stops any fade still pending so the bar does not vanish in the middle of a scroll.
            TweenMax.KillAllByTag(kScrollTag);
            mView.ScrollBar.Alpha = 1;
            UpdateScrollBarPosition(obj.Percent);
        }

        void OnListIdle()
        {
            TweenMax.KillAllByTag(kScrollTag);
            // After the list goes idle, waits 500 ms and then fades the bar out over 500 ms.
            TweenLite.To(mView.ScrollBar, 500, new TweenLiteArgs { Delay = 500, Alpha = 0 }, kScrollTag);
        }

        public override void Hide(bool animate, Action callback = null)
        {
            // Stops the running show or hide tween so two tweens do not compete for X and Alpha.
            mAnimationTween?.Kill();
            Rectangle bgDims = UIRootNode.Instance.LocalViewport;
            var freemiumCtrl = FreemiumBarController.Instance;
            float freemiumBarHeight = 0;

            if (freemiumCtrl != null)
            {
                freemiumBarHeight = freemiumCtrl.ViewButtonDimensions.Height;
                bgDims.Height -= freemiumBarHeight;
            }

            // The hidden position is the viewport's right edge, which puts the panel just
            // off-screen.
            float xTarget = bgDims.Width;

            if (animate)
            {
                mAnimationTween = TweenLite.To(mView, kAnimationSpeedMS, new TweenLiteArgs
                {
                    X = xTarget,
                    Alpha = 0,
                    OnComplete = (tween, param) => callback?.Invoke()
                });
            }
            else
            {
                mView.X = xTarget;
                mView.Alpha = 0;
                callback?.Invoke();
            }

            // While hidden the panel takes no input and stops following stage resizes.
            mView.MouseEnabled = false;
            mView.MouseChildren = false;
            IsVisible = false;
            mView.Stage.StageResized -= OnResize;
        }


        public override void Show(bool animate, Action callback = null)
        {
            mAnimationTween?.Kill();
            Rectangle bgDims = UIRootNode.Instance.LocalViewport;
            var freemiumCtrl = FreemiumBarController.Instance;
            float freemiumBarHeight = 0;

            if (freemiumCtrl != null)
            {
                freemiumBarHeight = freemiumCtrl.ViewButtonDimensions.Height;
                bgDims.Height -= freemiumBarHeight;
            }
            // The shown X puts the panel's right edge at the viewport's right minus the right
            // inset. A width of 1920, a panel of 500 and an inset of 40 give 1380.
            float xTarget = bgDims.Width - mView.Width - Game.Utils.LayoutUtils.GetInsets().Right;

            if (animate)
            {
                // An animated show first snaps to the hidden state, so it always slides in from
                // the right starting at alpha 0. This also removes the resize handler, which is
                // added again at the end of the method.
                Hide(false);
                mAnimationTween = TweenLite.To(mView, kAnimationSpeedMS, new TweenLiteArgs
                {
                    X = xTarget,
                    Alpha = 1,
                    OnComplete = (tween, param) => callback?.Invoke()
                });
            }
            else
            {
                mView.X = xTarget;
                mView.Alpha = 1;
                callback?.Invoke();
            }
            mView.MouseEnabled = true;
            mView.MouseChildren = true;

            IsVisible = true;

            // Sizes the panel once now, then again on each stage resize while it is shown.
            OnResize();
            mView.Stage.StageResized += OnResize;
        }

        public struct StatsPanelData
        {
            public string Title;
            public string Description;
            public int Amount;
            public bool IsHeader;
            public Color32 TitleColor;

            /// <summary>
            /// A header row: only Title is shown, and the other fields get defaults.
            /// </summary>
            public StatsPanelData(string title)
            {
                Title = title;
                Description = string.Empty;
                Amount = 0;
                IsHeader = true;
                TitleColor = Color32.White;
            }
            public StatsPanelData(string title, string description, int amount, Color32 titleColor, bool isHeader = false)
            {
                Title = title;
                Description = description;
                Amount = amount;
                IsHeader = isHeader;
                TitleColor = titleColor;
            }
        }

        void OnListItemSet(MovieClip sender, int index)
        {
            StatsListItem current = sender as StatsListItem;

            StatsPanelData data = (StatsPanelData)mListData[index];

            // Picks the header or stats frame first, because each frame has its own text fields to
            // fill.
            current.GotoAndStop(data.IsHeader ? "header" : "stats");

            if (data.IsHeader)
            {
                current.TF.SetText(data.Title);
            }
            else
            {
                current.TitleTF.SetText(data.Title);
                current.TitleTF.TextColor32 = data.TitleColor;
                current.AmountTF.SetText(data.Amount.ToString());
                current.AmountTF.TextColor32 = data.TitleColor;

                current.SubTitleTF.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.ANTISPILL_TYPE_RESIZE;
                current.SubTitleTF.SetText(data.Description);
            }

        }

        List<StatsPanelData> GetAttributes(string storeId)
        {
            // Uses the player's unlocked minifig when there is one. Otherwise it builds fresh
            // data, given the database's starting rank when that item exists, so a locked minifig
            // shows its starting stats.
            MinifigData data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);

            if (data == null)
            {
                data = new MinifigData(storeId);

                MinifigItem tmpItem = GameDatabase.Instance.TryGetMinifigItem(storeId);

                if (tmpItem != null)
                    data.Growth.Rank = tmpItem.StartingRank;

            }

            GameDatabase db = GameDatabase.Instance;

            MinifigAttributes currentStats = db.GetMinifigAttributesCalculator(storeId).GetAttributes(data.Growth);

            List<StatsPanelData> attributes = new List<StatsPanelData>();

            attributes.Add(new StatsPanelData("PRIMARY STATS"));

            // Stat values are cast to int, dropping any fraction. Special primary stats come first
            // and use the primary colour.
            MinifigAttributes.SpecialPrimaryStats.ForEach(e =>
            {
                var value = (int)currentStats[e];

                attributes.Add(new StatsPanelData(e.LocName(), e.Description(), value, PrimaryStatTextColor));
            });

            // Except removes the special stats so they are not listed twice among the primary
            // stats.
            MinifigAttributes.PrimaryStats.Except(MinifigAttributes.SpecialPrimaryStats).ForEach(e =>
            {
                var value = (int)currentStats[e];

                attributes.Add(new StatsPanelData(e.LocName(), e.Description(), value, SecondaryStatTextColor));
            });

            attributes.Add(new StatsPanelData("SECONDARY STATS"));

            MinifigAttributes.SecondaryStats.ForEach(e =>
            {
                var value = (int)currentStats[e];

                attributes.Add(new StatsPanelData(e.LocName(), e.Description(), value, SecondaryStatTextColor));
            });

            return attributes;
        }

        /// <summary>
        /// Stops the panel's tween, stops listening to resizes and takes the view off the HUD
        /// layer.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (mAnimationTween != null)
                mAnimationTween.Kill();

            mView.Stage.StageResized -= OnResize;
            UIRootNode.Instance.RemoveFromLayer(UILayer.Hud, mView);
        }
    }
}
