/*
 * Shows a popup telling the player they lack enough of a store item, with a go button that sends
 * them where that item can be found, earned or bought. The store id picks a RedirectType, and that
 * type picks the description, the button labels, an optional town-square feature that can disable
 * the go button, and the action run on a go tap. Setting StoreId or RequiredAmount redraws through
 * UpdatePopup, which does nothing until OnSetupView has stored the view; OnSetupView then draws
 * once itself. Close and confirm both just close the popup, while go closes it and then runs the
 * stored redirect.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.NotEnoughResources;
using System;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfNotEnoughResourcesPopupView))]
    public class NotEnoughResourcesPopupController : PopupController
    {
        /// <summary>
        /// Destination category for the go button, chosen from the store id by
        /// GetRedirectTypeFromStoreId.
        /// </summary>
        public enum RedirectType
        {
            ResourceFinder,
            CurrencyShop,
            Pvp,
            Guild,
            BinCampaign
        }

        SwfNotEnoughResourcesPopupView mView;

        string mStoreId;
        long mRequiredAmount;

        /// <summary>
        /// Cached redirect category, kept in step with mStoreId by the constructor and the StoreId
        /// setter so UpdatePopup can switch on it directly.
        /// </summary>
        RedirectType mItemType;

        /// <summary>
        /// Rebuilt on each UpdatePopup that gets past its view and store-id checks, so it reflects
        /// the player's feature state at the last redraw; null before the first such redraw.
        /// </summary>
        event Action OnGoPress;

        public GoButton GoBtn => mView?.GoBtn;
        public ConfirmButton ConfirmBtn => mView?.ConfirmBtn;
        public CloseButton CloseBtn => mView?.CloseBtn;

        SwfTextfield Title => mView?.TitleTF;
        SwfTextfield Description => mView?.DescTF;
        SwfTextfield LockedTF => mView?.LockedTF;

        public string StoreId
        {
            get => mStoreId;
            set
            {
                // Only a changed id recomputes the redirect type and redraws; assigning the same
                // id does nothing.
                if (mStoreId != value)
                {
                    mStoreId = value;
                    mItemType = GetRedirectTypeFromStoreId();
                    UpdatePopup();
                }
            }
        }

        public long RequiredAmount
        {
            get => mRequiredAmount;
            set
            {
                if (mRequiredAmount != value)
                {
                    mRequiredAmount = value;
                    UpdatePopup();
                }
            }
        }

        public NotEnoughResourcesPopupController() { }

        /// <summary>
        /// Writes the fields directly, bypassing the setters, so nothing is drawn here; the first
        /// draw happens in OnSetupView. An amount of 0 leaves the number out of the description.
        /// </summary>
        public NotEnoughResourcesPopupController(string storeId, long amountRequired = 0)
        {
            mStoreId = storeId;
            mRequiredAmount = amountRequired;
            mItemType = GetRedirectTypeFromStoreId();
        }

        public void UpdatePopup()
        {
            // Both early returns leave OnGoPress and every text field unchanged.
            if (mView == null)
                return;

            if (string.IsNullOrEmpty(mStoreId))
                return;

            GameDatabase gameDatabase = GameDatabase.Instance;
            string itemName = gameDatabase?.GetItemTitle(mStoreId);
            string itemImage = gameDatabase?.GetItemImage(mStoreId);
            // Zero or negative amounts become an empty string, e.g. 0 shows no number while 250
            // reaches the description as "250".
            string amountRequired = RequiredAmount > 0 ? RequiredAmount.ToString() : string.Empty;
            string description = Game.Localization.ENTRY.NEC_MESSAGE;
            string lockedMessage = string.Empty;
            string gatedFeatureName = string.Empty;
            TownSquareObjectType gatedFeatureType = TownSquareObjectType.None;

            OnGoPress = GetRedirectActionByType(mItemType);

            // Each case sets the description key and both button labels; only Guild and Pvp set a
            // gate type, so the other types keep None and count as unlocked and built below even
            // when a gated feature name is set.
            switch (mItemType)
            {
                case RedirectType.ResourceFinder:
                    description = Game.Localization.ENTRY.NEC_MESSAGE_RESOURCE;
                    ConfirmBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_OK);
                    GoBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_FIND);
                    break;
                case RedirectType.CurrencyShop:
                    description = Game.Localization.ENTRY.NEC_MESSAGE_SHOP;
                    gatedFeatureName = Game.Localization.ENTRY.GATED_CONTENT_STORE;
                    ConfirmBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_SKIP);
                    GoBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_GO_TO_STORE);
                    break;
                case RedirectType.Guild:
                    gatedFeatureType = TownSquareObjectType.Guilds;
                    description = Game.Localization.ENTRY.NEC_MESSAGE_GUILD;
                    gatedFeatureName = Game.Localization.ENTRY.GATED_CONTENT_GUILDS;
                    ConfirmBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_SKIP);
                    GoBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_GO_NOW);
                    break;
                case RedirectType.Pvp:
                    gatedFeatureType = TownSquareObjectType.PvP;
                    description = Game.Localization.ENTRY.NEC_MESSAGE_PVP;
                    gatedFeatureName = Game.Localization.ENTRY.GATED_CONTENT_PVP;
                    ConfirmBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_SKIP);
                    GoBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_GO_NOW);
                    break;
                case RedirectType.BinCampaign:
                    description = Game.Localization.ENTRY.NEC_MESSAGE_BINCAMPAIGN;
                    gatedFeatureName = Game.Localization.ENTRY.GATED_CONTENT_CAMPAIGNS;
                    ConfirmBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_SKIP);
                    GoBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_GO_NOW);
                    break;
            }

            // A Guild or Pvp feature the player has not unlocked disables the go button.
            bool featureUnlocked = gatedFeatureType == TownSquareObjectType.None || PlayerProfile.Instance.HasUnlockedTownSquareFeature(gatedFeatureType);
            GoBtn.Disabled = !featureUnlocked;

            Title.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            Title?.SetText(Game.Localization.ENTRY.NEC_TITLE, itemName);
            Description?.SetText(description, itemName, amountRequired);

            if (LockedTF != null)
            {
                Ixtarex.Engine.LocalizationComponent loc = GameApplication.Instance.World.GetLocalization();

                // A feature counts as built only if it is also unlocked, so a locked feature is
                // also treated as unbuilt.
                bool featureBuilt = gatedFeatureType == TownSquareObjectType.None || (featureUnlocked && PlayerProfile.Instance.HasBuiltTownSquareFeature(gatedFeatureType));

                // Locked takes priority over unbuilt: a player below the level sees the level
                // requirement, not the build prompt.
                if (!featureUnlocked)
                {
                    // If the feature has no entry in LevelGatedContent, TryGetValue leaves the
                    // level at 0 and that 0 is what the message shows.
                    GameDatabase.Instance.LevelGatedContent.TryGetValue(gatedFeatureType.ToString(), out int featureLevelRequirement);
                    lockedMessage = loc.FormatString(Game.Localization.ENTRY.FEATURE_LOCKED_LEVEL_NEEDED, gatedFeatureName, featureLevelRequirement);
                }
                else if (!featureBuilt)
                {
                    lockedMessage = loc.FormatString(Game.Localization.ENTRY.GATED_CONTENT_BUILD_TO_UNLOCK, gatedFeatureName);
                }

                LockedTF.SetText(lockedMessage);
                // Placed 18 below the bottom of the description's rendered text, so the message
                // moves down as the description wraps onto more lines.
                LockedTF.Y = Description.Y + Description.RawTextField.TextHeight + 18f;
                // Shown only while a gate blocks the player; for ungated types the empty message
                // stays hidden.
                LockedTF.Visible = (!featureUnlocked || !featureBuilt);
            }
            mView.Icon.SwapImage(itemImage, UserInterface.UIUtils.MovieClipScaleMode.None);
        }

        /// <summary>
        /// Stores the view, centres it, lets an overlay tap close it, and routes both close and
        /// confirm to the same close handler before the first draw.
        /// </summary>
        protected override void OnSetupView(UserInterface.IUIView view)
        {
            mView = view as SwfNotEnoughResourcesPopupView;

            mView.HAnchor = HorizontalAnchor.CENTER;
            mView.VAnchor = VerticalAnchor.MIDDLE;

            mView.OverlayCloseable = true;

            CloseBtn.ButtonTap += OnCloseButtonTap;
            ConfirmBtn.ButtonTap += OnCloseButtonTap;
            GoBtn.ButtonTap += OnGoButtonTap;

            Title.VAlign = TextFormatVAlign.TOP;
            Description.VAlign = TextFormatVAlign.TOP;

            // Nine-slice border fractions for the background; the notification and server-wait
            // popups use the same values.
            mView.BG.Border = new SwfNineSlice.BorderParams()
            {
                Bottom = 0.3f,
                Top = 0.68f,
                Left = 0.48f,
                Right = 0.48f
            };

            UpdatePopup();
        }

        /// <summary>
        /// Maps known store ids to a category; BrickSeparator and every id not listed, including
        /// null, fall back to ResourceFinder.
        /// </summary>
        private RedirectType GetRedirectTypeFromStoreId()
        {
            switch (mStoreId)
            {
                case "HardCurrency":
                case "PaidHardCurrency":
                case "SoftCurrency":
                    return RedirectType.CurrencyShop;
                case "BrickSeparator":
                    return RedirectType.ResourceFinder;
                case "BinCurrency":
                    return RedirectType.BinCampaign;
                case "GuildCurrency":
                    return RedirectType.Guild;
                case "PvPCurrency":
                    return RedirectType.Pvp;
                default:
                    return RedirectType.ResourceFinder;
            }
        }

        /// <summary>
        /// Builds the closure run on a go tap. The closures read mStoreId when they run, but the
        /// Guild and Pvp choices are fixed when built, from whether that feature was built at that
        /// moment.
        /// </summary>
        private System.Action GetRedirectActionByType(RedirectType type)
        {
            switch (type)
            {
                case RedirectType.ResourceFinder:
                    return () => GameStateManager.Instance.GoToState(new GSResourceFinder(mStoreId));
                case RedirectType.CurrencyShop:
                    return () =>
                    {
                        // Clears every popup first, then reuses the current store state if already
                        // in it rather than entering a second one.
                        PopupManager.PopAll();

                        GSStore storeGameState;
                        if (GameStateManager.Instance.CurrentGameState is GSStore)
                            storeGameState = GameStateManager.Instance.CurrentGameState as GSStore;
                        else
                            storeGameState = GameStateManager.Instance.GoToState(new GSStore());

                        // Only HardCurrency opens the gems category; PaidHardCurrency and
                        // SoftCurrency open resources.
                        StoreType category = (mStoreId == "HardCurrency") ? StoreType.Gems : StoreType.Resources;
                        storeGameState?.GotoCategory(category);
                    };
                    // An unbuilt guild feature sends the player back to the town square state
                    // instead of the guild screen; Pvp below follows the same rule.
                    case RedirectType.Guild:
                    if (PlayerProfile.Instance.HasBuiltTownSquareFeature(TownSquareObjectType.Guilds))
                        return () => GameStateManager.Instance.GoToState(new GSGuild());
                    else
                        return () => GameStateManager.Instance.PopUntilState<GSTownSquare>();
                case RedirectType.Pvp:
                    if (PlayerProfile.Instance.HasBuiltTownSquareFeature(TownSquareObjectType.PvP))
                        return () => GameStateManager.Instance.GoToState(new GSPvpSelection());
                    else
                        return () => GameStateManager.Instance.PopUntilState<GSTownSquare>();
                case RedirectType.BinCampaign:
                    return () =>
                    {
                        const string binCampaignId = "campaign_LegoBin";
                        CampaignManagerComponent cmp = CampaignManagerComponent.Instance;
                        // The lookup result is asserted non-null and is passed to the campaign map
                        // in the branch below.
                        var campaign = cmp?.Campaigns.Find((Campaign c) => c.CampaignId == binCampaignId);
                        Common.LogUtils.Assert(campaign != null, "Cannot find bin campaign to redirect to.");
                        // No progression entry for this campaign sends the player to the selection
                        // screen scrolled to it; otherwise the campaign map opens directly.
                        bool checkProgressData = !PlayerProfile.Instance.CampaignProgressionData.ContainsKey(binCampaignId);

                        if (checkProgressData)
                        {
                            // player has yet to complete first campaign chapter unlocking content so direct him to campaign info screen instead of map
                            GSCampaignSelection state = GameStateManager.Instance.GoToState(new GSCampaignSelection());
                            state.ScrollToCampaign(binCampaignId);
                        }
                        else
                        {
                            GameStateManager.Instance.GoToState(new GSCampaignMap(campaign));
                        }
                    };
                // Reached only by values outside the enum; the null action then makes a go tap
                // just close the popup, since OnGoPress is invoked with ?.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Shared by the close and confirm buttons, so both only play a sound and close.
        /// </summary>
        void OnCloseButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_close");
            PopIfTopmost();
        }

        void OnGoButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            // Pops this popup before running the redirect; the currency-shop redirect additionally
            // pops any remaining popups.
            PopIfTopmost();
            OnGoPress?.Invoke();
        }
    }
}
