/*
 * Base controller that builds a ShopItem clip for one StoreItemData and sets up its frame, backer,
 * info button, title, purchase button and notification badge. Setup runs when derived code calls
 * it and again each time the clip is added to the stage. Removal runs Cleanup and then re-attaches
 * the added-to-stage handler, so the clip sets itself up again whenever it is shown. Purchase and
 * info taps pass Data to the callbacks stored on it.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using lannelia;
using SwfInterface;
using SwfInterface.Shop;
using static Common.LogUtils;
using static SwfInterface.SwfNineSlice;

namespace Game.Components.UI.Menus.Shop
{
    public abstract class ShopItemController
    {
        public enum ItemType
        {
            None,
            Divider,
            OneUp,
            IAP,
            TwoUp,
            TwoUpSlim,
            TwoByTwoUp,
            Gacha,
            Resources,
            FourUp,
        };

        /// <summary>
        /// Border values applied to the backer nine-slice in Setup.
        /// </summary>
        internal static readonly BorderParams kBorderParams = new BorderParams() { Bottom = 0.3f, Top = 0.68f, Left = 0.48f, Right = 0.48f };

        private const string kSaleSuffix = "_sale";

        /// <summary>
        /// Title position read in Setup after the frame is chosen; SetTitle falls back to it when
        /// no sale badge is shown.
        /// </summary>
        private Ixtarex.Engine.Vector2 mDefaultTitlePosition;

        /// <summary>
        /// Kept so the added-to-stage handler can repeat Setup with the same flag.
        /// </summary>
        private bool mIsCategoryPromo;

        public ShopItem Target { get; private set; }

        public ItemType Type { get; private set; }

        public string StoreId { get { return Data?.StoreId ?? ""; } }

        public StoreType Category { get; private set; }

        /// <summary>
        /// Clip frame label: the item type name, with "_sale" appended for promos, so a promo TwoUp
        /// item shows the frame "TwoUp_sale".
        /// </summary>
        internal virtual string Frame
        {
            get
            {
                if (Data.IsPromo)
                    return Type + kSaleSuffix;

                return Type.ToString();
            }
        }

        /// <summary>
        /// Promos use the sale background; returns null until Data is set.
        /// </summary>
        protected SwfNineSlice Backer
        {
            get
            {
                LogUtils.Assert(Data != null, "Unable to properly determine the backer until Data is set.");
                if (Data == null)
                    return null;

                return Data.IsPromo ? Target.SaleBG : Target.BG;
            }
        }

        internal StoreItemData Data { get; private set; }

        /// <summary>
        /// data is dereferenced here, so it must not be null.
        /// </summary>
        public ShopItemController(StoreItemData data, ItemType type)
        {
            Target = new ShopItem
            {
                Name = data.StoreId
            };
            Type = type;
            Data = data;
            Category = Data.Category;

            Target.AddedToStage += OnAddedToStage;
            Target.RemovedFromStage += OnRemovedFromStage;
        }

        /// <summary>
        /// Needs Setup to have run first, since it uses the recorded default position and the
        /// backer. The width leaves the same margin on both sides: with a 400-wide backer and an X
        /// of 20 the title is 360 wide. The info button width is then taken off unless
        /// ignoreInfoBtn is set.
        /// </summary>
        internal void SetTitle(Ixtarex.Engine.LocId text, bool ignoreInfoBtn = false)
        {
            if (Target.Sale != null && Target.Sale.Visible)
                Target.TitleTF.X = Target.Sale.X + Target.Sale.Width;
            else
                Target.TitleTF.X = mDefaultTitlePosition.X;

            Target.TitleTF.Multiline = false;
            Target.TitleTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;
            Target.TitleTF.Width = Backer.Width - 2 * Target.TitleTF.X;
            if (!ignoreInfoBtn) Target.TitleTF.Width -= Target.InfoBtn.Width;

            Target.TitleTF.SetText(text);
        }

        /// <summary>
        /// Labels the button in priority order. An interval refresh time for the store id gives the
        /// free text. A non-cash currency gives a currency icon plus the cost. Otherwise the button
        /// shows the alternate cash text, or the plain cost when that is empty.
        /// </summary>
        internal void SetupButton(SwfButtonSimple target)
        {
            SwfTextfield tf = target.GetChildByName<SwfTextfield>("TF");

            TimerProfileData timerprofileData = PlayerProfile.Instance.TimerProfileData;
            if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey(Data.StoreId))
            {
                tf.IsLocalized = true;
                tf.SetText(Localization.GACHA.BUTTON_FREE);
            }
            else if (Data.Currency != StoreCurrency.Cash)
            {
                // Show price at start of button
                CurrencyItem currencyItem = GameDatabase.Instance.TryGetCurrencyItem(Data.Currency.ToString());
                tf.IsLocalized = false;
                tf.SetText(string.Format("<img style=\"vertical-align:top;\" src=\"{0}\" width=\"39\", height=\"47\">{1}", currencyItem?.GetFullImagePathWithStroke(), Data.Cost));
            }
            else
            {
                tf.IsLocalized = false;
                // Show price at start of button
                tf.SetText(string.IsNullOrEmpty(Data.CostAlt) ? Data.Cost.ToString() : Data.CostAlt);
            }

            // Listeners are cleared first so that calling this again does not attach OnPurchase
            // twice.
            target.ClearListeners();
            target.ButtonTap += OnPurchase;
        }

        internal virtual void Setup(bool isCategoryPromo)
        {
            Assert(Target != null, "No clip setup for this controller.");
            if (Target != null && Data != null)
            {
                mIsCategoryPromo = isCategoryPromo;
                // The frame is applied before the backer is measured and the title position is
                // recorded.
                Target.GotoAndStop(Frame);
                if (Backer != null)
                {
                    Backer.Border = kBorderParams;
                    // Keeps the info button 30 in from the backer's right edge.
                    Target.InfoBtn.X = Backer.Width - Target.InfoBtn.Width - 30;

                    mDefaultTitlePosition = new Ixtarex.Engine.Vector2(Target.TitleTF.X, Target.TitleTF.Y);
                }

                if (Target.Notification != null)
                {
                    Target.Notification.Visible = false;
                    // Only this store id gets the badge, which shows "1" while its time checker is
                    // missing or not running.
                    if (StoreId == "BlindBagRewards_Free")
                    {
                        TimeChecker timeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("BlindBagRewards_Free");
                        if (timeChecker == null || !timeChecker.IsRunning())
                        {
                            Target.Notification.Visible = true;
                            Target.Notification.TF.SetText("1");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for derived controllers; rows call it through RefreshTimers.
        /// </summary>
        internal virtual void UpdateTimer()
        {
        }
        
        /// <summary>
        /// Overrides should call this base so that the stage handlers are released.
        /// </summary>
        internal virtual void Cleanup()
        {
            Target.AddedToStage -= OnAddedToStage;
            Target.RemovedFromStage -= OnRemovedFromStage;
        }

        protected void OnPurchase(object sender, System.EventArgs e) => Data?.Callback?.Invoke(Data);
        protected void OnInfo(object sender, System.EventArgs e) => Data?.ShowInfo?.Invoke(Data);
        /// <summary>
        /// Removing before adding keeps exactly one RemovedFromStage handler, even if one is still
        /// attached.
        /// </summary>
        private void OnAddedToStage(object sender, System.EventArgs e)
        {
            Target.RemovedFromStage -= OnRemovedFromStage;
            Target.RemovedFromStage += OnRemovedFromStage;
            Setup(mIsCategoryPromo);
        }
        /// <summary>
        /// Cleanup drops both handlers, so AddedToStage is re-attached here to run Setup the next
        /// time the clip is shown.
        /// </summary>
        private void OnRemovedFromStage(object sender, System.EventArgs e)
        {
            Cleanup();
            Target.AddedToStage += OnAddedToStage;
        }
    }
}
