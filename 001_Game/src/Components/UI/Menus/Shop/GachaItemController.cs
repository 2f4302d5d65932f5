/*
 * Drives a gacha offer tile. Setup wires the info button, title, buy button, image and a tag, and
 * UpdateTimer refreshes the countdown. Promo offers count down to their promo end and disable the
 * button when the countdown reaches zero. Other offers read a per-item time checker from the
 * profile and disable the button while it runs. The tag comes from the first subcategory
 * containing "store_".
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Common;
using SwfInterface;
using System;
using System.Linq;


namespace Game.Components.UI.Menus.Shop
{
    public class GachaItemController : LimitedPurchasesController
    {
        public GachaItemController(StoreItemData data) : 
            base(data, ItemType.Gacha)
        {
            // Clears the sale prefix inherited from the base class for this tile type.
            SalePrefix = "";
        }

        internal override void UpdateTimer()
        {
            if (Data.IsPromo)
            {
                // A default end time means no promo end is set, so the timer parts are hidden
                // instead of counting down.
                if (Data.PromoEndTime != default(DateTime))
                {
                    var remainingTime = GetRemainingTimeString(Data.PromoEndTime);

                    Target.GachaSaleTimerTF.IsLocalized = false;
                    Target.GachaSaleTimerTF.SetText(remainingTime);
                    // Compares against the string GetRemainingTimeString returns when no time is
                    // left, so the button disables once the promo ends.
                    Target.GachaBtn.Disabled = remainingTime == "00:00";
                }
                else
                {
                    Target.GachaSaleTimerTF.Visible = false;
                    Target.GachaSaleTimeBacker.Visible = false;
                }
            }
            else
            {
                var timeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(Data.StoreId);
                if (timeChecker != null)
                {
                    var remainingTime = timeChecker.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime());
                    var isRunning = remainingTime.TotalSeconds > 0;
                    Target.GachaSaleTimeBacker.Visible = isRunning;
                    Target.GachaSaleTimerTF.Visible = isRunning;
                    if (isRunning)
                    {
                        Target.GachaSaleTimerTF.IsLocalized = false;
                        Target.GachaSaleTimerTF.SetText(remainingTime.ToHumanReadableString(true));
                    }
                    // The button state comes from whether the checker is running, which is tested
                    // separately from the remaining time shown above.
                    Target.GachaBtn.Disabled = timeChecker.IsRunning();
                }
                else
                {
                    Target.GachaSaleTimeBacker.Visible = false;
                    Target.GachaSaleTimerTF.Visible = false;
                }
            }
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            // Clearing first drops earlier handlers, so repeated Setup calls leave a single OnInfo
            // listener.
            Target.InfoBtn.ClearListeners();
            Target.InfoBtn.ButtonTap += OnInfo;

            SetTitle(Data.Title, false);

            SetupButton(Target.GachaBtn);

            Target.GachaPlaceholder.SwapImage(Data.ImageURI);

            // tags
            SetTags();
        }

        void SetTags()
        {
            // A tag is any subcategory containing "store_", not only one starting with it.
            // FirstOrDefault gives null when none matches, which hides the tag.
            string tag = Data.SubCategories.Where(c => c.Contains("store_")).FirstOrDefault();
            Target.Tag.Visible = !string.IsNullOrEmpty(tag);
            if (Target.Tag.Visible)
            {
                switch (tag)
                {
                    case "store_popular":
                        Target.Tag.TF.SetText(Localization.ENTRY.STORE_MOST_POPULAR);
                        break;
                    case "store_best":
                        Target.Tag.TF.SetText(Localization.ENTRY.STORE_BEST_VALUE);
                        break;
                }
            }
        }

        private string GetRemainingTimeString(DateTime endTime)
        {
            var manager = ServerTimeManager.GetInstance();
            var timeRemaining = manager.UtcToLocal(endTime) - manager.GetCurrentLocalTime();

            // Picks the two largest units: 1 day 5 hours gives "1d 5h", 3 hours 20 minutes gives
            // "3h 20m", and 45 seconds gives "0m 45s".
            if ((int)timeRemaining.TotalDays > 0)
            {
                return timeRemaining.ToString("%d") + "d " + timeRemaining.ToString("%h") + "h";
            }
            else if ((int)timeRemaining.TotalHours > 0)
            {
                return timeRemaining.ToString("%h") + "h " + timeRemaining.ToString("%m") + "m";
            }
            else if (timeRemaining.TotalSeconds > 0)
            {
                return timeRemaining.ToString("%m") + "m " + timeRemaining.ToString("%s") + "s";
            }

            return "00:00";
        }
    }
}
