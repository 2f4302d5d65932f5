/*
 * Shows a deal countdown for the chosen store category near the bottom of the shop view.
 * SetCategory makes the pane opaque only while that category is on sale. Update and the timer
 * callback refresh the text, and the pane is hidden through alpha once no time remains. SetTime
 * redraws only when the value changes, and the pane is kept invisible for age-restricted players.
 */
using Common;
using Ixtarex.Engine.UI.Layout;

using SwfInterface;
using SwfInterface.Shop;

using System;
using System.Text;

namespace Game.Components.UI.Menus.Shop
{
    public class ShopDealPaneController : ShopViewControllerBase
    {
        private SwfShopMenuView mAnchorTarget = null;
        private TimeSpan mRemainingTime = new TimeSpan();

        /// <summary>
        /// Reused by GetTimeString, so each refresh builds its text without allocating a new
        /// builder.
        /// </summary>
        private StringBuilder mTimerText = new StringBuilder();

        public DealPane Target => View as DealPane;

        public StoreType CategoryId { get; private set; }

        public ShopDealPaneController(SwfShopMenuView anchorTarget)
        {
            View = new DealPane()
            {
                MouseEnabled = false,
                MouseChildren = false
            };

            mAnchorTarget = anchorTarget;

            UIRootNode.Instance.AddToLayer(Layer, Target);

            if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
            {
                Target.Visible = false;
            }

            SetCategory(StoreType.None);
        }

        public override void Resize()
        {
            // Centres the pane on half of the anchor view's right edge: a view at X 40 and 600
            // wide centres at 320.
            float anchorWidth = mAnchorTarget.Width + mAnchorTarget.X;

            Target.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center, anchorWidth / 2f);
            Target.Anchor(Ixtarex.Engine.UI.Layout.VerticalAnchor.Bottom, -20f);
        }

        public void SetCategory(StoreType categoryId)
        {
            CategoryId = categoryId;
            // Alpha, not Visible, hides an off-sale pane, which leaves Visible free for the age
            // check. Touches reach the children only while the pane is shown.
            Target.Alpha = (StoreManagerComponent.Instance.IsStoreOnSale(CategoryId)) ? 1 : 0;
            Target.MouseChildren = Target.Alpha > 0f;
            if (Target.Visible)
            {
                SetTime(StoreManagerComponent.Instance.GetDealTimeRemaining(CategoryId));
            }
        }

        private string GetTimeString(TimeSpan raw)
        {
            mTimerText.Clear();

            // At one day or more, 2 days 5 hours gives "2d 5h". At one hour or more, 3 hours 20
            // minutes gives "3h 20m". Otherwise the text shows minutes and seconds, for example
            // "4m 7s".
            if (raw.Days > 0)
            {
                mTimerText.AppendFormat("{0}d {1}h", ((int)raw.TotalDays), raw.Hours);
            }
            else if (raw.Hours > 0)
            {
                mTimerText.AppendFormat("{0}h {1}m", ((int)raw.TotalHours), raw.Minutes);
            }
            else
            {
                mTimerText.AppendFormat("{0}", raw.ToString("m\\m\\ s\\s"));
            }
            return mTimerText.ToString();
        }

        public void Update()
        {
            // A transparent pane is skipped, so once expiry hides it, it stays hidden until
            // SetCategory recomputes the alpha.
            if (Target.Alpha == 0f) return;

            TimeSpan timeRemaining = StoreManagerComponent.Instance.GetDealTimeRemaining(CategoryId);
            if (timeRemaining.TotalSeconds > 0.0)
            {
                SetTime(timeRemaining);
            }
            else 
            {
                Target.Alpha = 0f;
            }
        }

        public override void SetVisible(bool visible)
        {
            if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
            {
                visible = false;
            }

            base.SetVisible(visible);

            if (visible)
            {
                SetTime(StoreManagerComponent.Instance.GetDealTimeRemaining(CategoryId));
            }
        }

        private void OnStoreTimerUpdated(StoreType type, TimeSpan timeRemaining)
        {
            if (type != CategoryId) return;

            SetTime(timeRemaining);
        }

        private void SetTime(TimeSpan remaining)
        {
            // Skipping equal values avoids resetting the text on each Update when the time has not
            // changed.
            if (mRemainingTime != remaining)
            {
                mRemainingTime = remaining;
                Target.TF.SetText(Localization.STORE.STORE_DEAL_ON_FOR, GetTimeString(mRemainingTime));
            }
        }
    }
}
