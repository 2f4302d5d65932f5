/*
 * Shows the countdown and refresh button for the selected shop category. It listens for store
 * timer updates and, for the current category only, refreshes the price and the remaining-time
 * text. A tap raises OnRefreshRequested with the category. When the category cannot be refreshed,
 * the pane is faded out rather than hidden.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.Shop;

namespace Game.Components.UI.Menus.Shop
{
    public class ShopRefreshPaneController : ShopViewControllerBase
    {
        private SwfShopMenuView mAnchorTarget;

        /// <summary>
        /// Raised with CategoryId when the refresh button is tapped.
        /// </summary>
        public event System.Action<StoreType> OnRefreshRequested;

        public RefreshPane Target { get { return View as RefreshPane;  } }

        public StoreType CategoryId { get; private set; }

        /// <summary>
        /// Reused for each time string; cleared at the start of every call.
        /// </summary>
        private System.Text.StringBuilder mTimerText = new System.Text.StringBuilder();

        /// <summary>
        /// Last price written to the button; starts at 0.
        /// </summary>
        private int mRefreshCost = 0;

        public ShopRefreshPaneController(SwfShopMenuView anchorTarget)
        {
            View = new RefreshPane() { MouseEnabled = false };
            mAnchorTarget = anchorTarget;

            SetCategory(StoreType.None);

            StoreManagerComponent.Instance.OnStoreTimerUpdate += OnStoreTimerUpdated;

            UIRootNode.Instance.AddToLayer(Layer, Target);
            Target.TF.SetText("Refreshes in");
            Target.Btn.RefreshTF.Visible = false;
            Target.Btn.ButtonTap += OnRefreshTapped;
        }

        public void SetCategory(StoreType categoryId)
        {
            CategoryId = categoryId;
            // Non-refreshable categories get alpha 0 and no child input, while Visible is left
            // unchanged.
            View.Alpha = StoreManagerComponent.Instance.IsStoreRefreshable(categoryId) ? 1 : 0;
            View.MouseChildren = View.Alpha > 0;

            if (View.Visible)
            {
                TrySetRefreshCost();
            }
        }

        public void SetRefreshCost(int cost) => Target.Btn.PriceTF.SetText(cost);

        private string GetTimeString(TimeSpan raw)
        {
            mTimerText.Clear();
            // Over a day shows days and hours, e.g. "2d 5h"; over an hour shows total hours and
            // minutes, e.g. "3h 12m"; otherwise minutes and seconds, e.g. "4m 7s".
            if (raw.Days > 0)
            {
                mTimerText.AppendFormat("{0}d {1}h", (int)raw.TotalDays, raw.Hours);
            }
            else if (raw.Hours > 0)
            {
                mTimerText.AppendFormat("{0}h {1}m", (int)raw.TotalHours, raw.Minutes);
            }
            else
            {
                mTimerText.AppendFormat("{0}", raw.ToString(@"m\m\ s\s"));
            }
            
            return mTimerText.ToString();
        }        
        
        public void Update()
        {
            if (View.Alpha == 0)
            {
            }
        }

        public override void SetVisible(bool visible)
        {
            base.SetVisible(visible);
            if (visible)
            {
                TrySetRefreshCost();
            }
        }

        public override void Resize()
        {
            float targetWidth = mAnchorTarget.Width + mAnchorTarget.X;
            // Centres on half of the anchor's right edge: an X of 100 and a width of 600 give 350.
            Target.Anchor(HorizontalAnchor.CENTER, targetWidth / 2.0f);
            Target.Anchor(VerticalAnchor.TOP, -20);
        }

        public override void CleanUp()
        {
            // Checked for null because the store component may already be gone when this runs.
            if (StoreManagerComponent.Instance != null)
            {
                StoreManagerComponent.Instance.OnStoreTimerUpdate -= OnStoreTimerUpdated;
            }
            base.CleanUp();
        }

        private void OnStoreTimerUpdated(StoreType type, TimeSpan timeRemaining)
        {
            // Updates for other categories are ignored.
            if (type != CategoryId)
                return;

            TrySetRefreshCost();

            SetTime(timeRemaining);
        }

        private void SetTime(TimeSpan remaining)
        {
            Target.TimeTF.IsLocalized = false;
            Target.TimeTF.SetText(GetTimeString(remaining));
            // Places the time 5 past the end of the label text.
            Target.TimeTF.X = Target.TF.X + Target.TF.TextWidth + 5;
        }

        private void TrySetRefreshCost()
        {
            var cost = StoreManagerComponent.Instance?.GetStoreRefreshCost(CategoryId);
            if (cost != null)
            {
                var newcost = cost.Item1;

                // Skips the write when the cost matches the cached value, which includes the
                // initial 0.
                if (newcost == mRefreshCost)
                    return;

                Target.Btn.PriceTF.SetText(newcost);
                mRefreshCost = newcost;
            }
        }

        private void OnRefreshTapped(object sender, EventArgs e)
        {
            OnRefreshRequested?.Invoke(CategoryId);
        }
    }
}
