/*
 * Runs the shop game state, showing the store menu controller while the state is active and
 * routing its purchase and refresh events into three flows. Real-money purchases go through a
 * confirmation, the platform IAP call and a progress popup that cannot be closed. A transaction
 * callback then polls the server to collect the items and grants them locally. Offline store items
 * go through an odds or spend confirmation and then the store manager, and paid category refreshes
 * go through a spend confirmation with an extra limit for age-restricted players.
 * mCurrentPurchaseId is the shared guard: while it is non-empty, new purchases are blocked, and
 * late callbacks use it to tell whether they still own the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Ixtarex.Engine;
using Game.Components;
using Game.Components.UI;
using Game.Components.UI.Menus.Shop;
using Game.Localization;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using lannelia;
using UserInterface;

namespace Game
{
    public class GSStore : GameState
    {
        /// <summary>
        /// Gives the base state the location name "Shop".
        /// </summary>
        public GSStore() => PointcutLocation = "Shop";

        /// <summary>
        /// Owns the store UI: it is pushed when the state starts and popped when it stops, and its
        /// purchase and refresh events are handled by this state.
        /// </summary>
        private StoreMenuController mController = new StoreMenuController();

        /// <summary>
        /// The current not-enough-currency popup is kept so that a newer shortage popup or a store
        /// update can dismiss it.
        /// </summary>
        private Components.UI.NotEnoughResourcesPopupController mNECPopup;

        /// <summary>
        /// Tells the player a paid item will arrive later; ShowDelayedIAPPopup replaces it each
        /// time it runs, and it is reset to null when it pops.
        /// </summary>
        private Components.UI.NotificationPopupController mDelayedIAPPopup =
            new Components.UI.NotificationPopupController(UILayer.Popup);

        /// <summary>
        /// Only one spend confirmation is kept, whether it is for an offline item or a category
        /// refresh; the previous one is queued to pop before a new one is made.
        /// </summary>
        private SpendConfirmationPopupController mSpendPopup;

        /// <summary>
        /// Shared by the IAP flow, which first shows the in-progress popup here and then replaces
        /// it with any failure popup. Many paths queue it to pop, so it must always refer to the
        /// popup shown most recently.
        /// </summary>
        private NotificationPopupController mAltTransactionPopup =
            new NotificationPopupController(UILayer.Popup);

        /// <summary>
        /// Tracking ID for the current purchase attempt. Empty if not attempting
        /// </summary>
        private Guid mCurrentPurchaseId = Guid.Empty;

        /// <summary>
        /// Reports the IAP store screen only while the Gems category is shown; every other category
        /// counts as the general shop.
        /// </summary>
        public override TRACKING_SCREEN GetTrackingScreen()
        {
            return mController.CurrentCategory == StoreType.Gems
                ? TRACKING_SCREEN.TRACKING_SCREEN_IAP_STORE
                : TRACKING_SCREEN.TRACKING_SCREEN_SHOP;
        }

        /// <summary>
        /// Calls <see cref="StoreMenuController.MoveToCategory"/> with the provided type.
        /// </summary>
        public void GotoCategory(StoreType type)
        {
            LogUtils.Assert(mController != null, "Store UI Controller is null!?");
            mController?.MoveToCategory(type);
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            mController.Push();

            // Each subscription here is removed in OnStateStopped. They must stay paired, or
            // handlers would keep firing into a state that has stopped.
            mController.OnPurchaseIAPItem += OnAttemptIAPPurchase;
            mController.OnPurchaseOfflineItem += OnAttemptOfflinePurchase;
            mController.OnManualRefreshRequested += OnRefreshCategory;

            // Blind bag timer events reload the Bundles category while this state runs.
            StoreManagerComponent.Instance.OnBlindBagTimerElapsed += OnBlindBagTimerElapsed;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            mController.CleanUp();
            mController.Pop();

            mController.OnPurchaseIAPItem -= OnAttemptIAPPurchase;
            mController.OnPurchaseOfflineItem -= OnAttemptOfflinePurchase;
            mController.OnManualRefreshRequested -= OnRefreshCategory;

            StoreManagerComponent.Instance.OnBlindBagTimerElapsed -= OnBlindBagTimerElapsed;
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
            mController.Update();
        }

        /// <summary>
        /// The transaction and offline-store callbacks are subscribed here and removed in
        /// OnStateSuspended, so purchase results and store updates reach this state only between a
        /// resume and a suspend.
        /// </summary>
        protected override void OnStateResumed()
        {
            mController.SetVisible(true);
            TutorialManager.Instance?.CheckAndStartTutorials(RequiredScreen.Shop);
            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location",
                "state_shop");
            //Call for when the player purchases something.
            if (OizysManager.Instance?.OnlineSystemManager != null)
            {
                // Subscribes only when the online system manager exists; the removal in
                // OnStateSuspended makes the same check.
                OizysManager.Instance.OnlineSystemManager.TransactionCompletedObservers +=
                    OnlineSystemManagerTransactionCompletedObservers;
            }

            var store = StoreManagerComponent.Instance;
            if (store != null)
            {
                store.OnOfflineStoreUpdated += OnStoreUpdated;
            }

            // The base call comes last here, after visibility, tutorials and subscriptions are set
            // up; OnStateSuspended calls its base first instead.
            base.OnStateResumed();
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            mController.SetVisible(false);
            //Don't bother us anymore with tonet callbacks!
            if (OizysManager.Instance?.OnlineSystemManager != null)
            {
                OizysManager.Instance.OnlineSystemManager.TransactionCompletedObservers -=
                    OnlineSystemManagerTransactionCompletedObservers;
            }

            // stop listening
            var store = StoreManagerComponent.Instance;
            if (store != null)
            {
                store.OnOfflineStoreUpdated -= OnStoreUpdated;
            }
        }

        //We really shouldn't be able to quit while purchasing.
        //If we somehow are, let something else happen...
        public override bool ShouldTransitionOnDisconnect() => mCurrentPurchaseId == Guid.Empty;

        /// <summary>
        /// On any offline store update, both the shortage popup and the spend popup are queued to
        /// pop, whichever store type or items changed; the arguments are not read.
        /// </summary>
        private void OnStoreUpdated(StoreType type,
            Dictionary<string, StoreOfflineItem> items)
        {
            mNECPopup?.QueuePop();
            mSpendPopup?.QueuePop();
        }

        /// <summary>
        /// Handles the platform's transaction result. If no purchase is in flight, it only
        /// dismisses the transaction popup. Otherwise it clears the purchase ID first and then
        /// either shows a failure popup or polls the server to collect the items and grants them
        /// locally.
        /// </summary>
        private async void OnlineSystemManagerTransactionCompletedObservers(
            object sender,
            IAPSystem.TransactionCompletedArgs args)
        {
            // A result that arrives after PlatformIAPPopupDismissed has already given up on the
            // purchase finds no ID and only closes the transaction popup.
            if (mCurrentPurchaseId == Guid.Empty)
            {
                mAltTransactionPopup?.QueuePop();
                return;
            }

            // Cleared before any await, so the focus-return handler's comparison with its saved ID
            // fails and it does not also show the delayed-item popup.
            mCurrentPurchaseId = Guid.Empty;

            if (args != null)
            {
                //If it fails, lets show a pop up.
                if (args.Result != IAPError.Success)
                {
                    mAltTransactionPopup?.QueuePop();
                    // Resets the flag set when the purchase started, so back navigation is allowed
                    // again after the failure popup.
                    GameStateManager.Instance.mShouldShowCannotGoBack = false;
                    // Results whose enum values fall in the inclusive range from
                    // UnableToPurchaseOfferAtThisTime to BlockedDueToPurchaseLimitExceeded get the
                    // purchase-limit popup with the platform's own error text. Any other failure
                    // gets the generic failed popup formatted with the result code.
                    if (args.Result <= IAPError.BlockedDueToPurchaseLimitExceeded &&
                        args.Result >= IAPError.UnableToPurchaseOfferAtThisTime)
                    {
                        mAltTransactionPopup =
                            new NotificationPopupController(UILayer.Popup);
                        mAltTransactionPopup.PushOnTop();
                        mAltTransactionPopup.SetTitle(STORE.PURCHASE_LIMIT_TITLE);
                        mAltTransactionPopup.SetDescription(args.ErrorMsg);
                        mAltTransactionPopup.SetButtonText(ENTRY.BUTTON_OK);
                    }
                    else
                    {
                        mAltTransactionPopup =
                            new NotificationPopupController(UILayer.Popup);
                        mAltTransactionPopup.PushOnTop();
                        mAltTransactionPopup.SetTitle(STORE.PURCHASE_FAILED_TITLE);
                        mAltTransactionPopup.SetDescription(STORE.PURCHASE_FAILED_DESC,
                            args.Result);
                        mAltTransactionPopup.SetButtonText(ENTRY.BUTTON_OK);
                    }

                    return;
                }

                //Then this transaction was a success @ the platform level.
                var IAPCallbackWaitTask =
                    Task.Delay(StoreManagerComponent.Instance.IAPPurchaseWaitTime);
                //call 'checkfortransactionandcollect' after buying the transaction and await it
                bool complete = false;
                // Holds the last server answer; the loop below always assigns it at least once
                // before it is read.
                CheckForTransactionAndCollectResponse openIAPResponse = null;

                //Keep checking for a response until either the openiap response is successful
                //or a period of time has elapsed
                while (!complete)
                {
                    // Each pass sends one check-and-collect request for the transaction ID
                    // prefixed with "ecomm_". If the overall wait time has run out, the answer
                    // ends the loop whether or not it succeeded. Otherwise a success ends the loop
                    // and a failure waits five seconds and retries. Example: with a 12 second wait
                    // and requests failing at once, tries run at about 0, 5 and 10 seconds, and
                    // the try near 15 seconds finds the timer done and stops.
                    var openIAPTask =
                        TorNetServerManager.Instance.SendCheckForTransactionAndCollect(
                            "ecomm_" + args.TransactionId);

                    // WhenAny returns when either task finishes, and both branches then await the
                    // request, so a slow request is waited for rather than abandoned.
                    await Task.WhenAny(IAPCallbackWaitTask, openIAPTask);

                    if (IAPCallbackWaitTask.IsCompleted)
                    {
                        openIAPResponse = await openIAPTask;
                        complete = true;
                    }
                    else
                    {
                        openIAPResponse = await openIAPTask;
                        if (openIAPResponse.IsSuccess)
                        {
                            complete = true;
                        }
                        else
                        {
                            await Task.Delay(TimeSpan.FromSeconds(5));
                        }
                    }
                }

                // The in-progress popup is dismissed and back navigation is re-enabled whether
                // collection succeeded or timed out.
                mAltTransactionPopup?.QueuePop();
                GameStateManager.Instance.mShouldShowCannotGoBack = false;
                if (openIAPResponse.IsSuccess)
                {
                    // Items arrive as a JSON object mapping item ID to count. Each entry is listed
                    // in the rewards popup and added to the local inventory.
                    if (!string.IsNullOrEmpty(args.Items))
                    {
                        JObject itemsData = Json.LoadObject(args.Items);
                        var popup = new APRewardsPopupController();
                        var pp = PlayerProfile.Instance;
                        foreach (var kvp in itemsData)
                        {
                            popup.AddRewardToList(kvp.Key, Convert.ToInt32(kvp.Value), false);
                            pp?.InventoryData.AddItem(kvp.Key, Convert.ToInt32(kvp.Value),
                                false);
                        }

                        popup.PushQueued(new PopupPushParams(false) {AnimatePopUp = false});
                        // The rewards popup pops itself on exit only if it is still the topmost
                        // popup.
                        popup.OnExitRequested += () => { popup.PopIfTopmost(); };
                    }
                }
                else
                {
                    // A failed or timed-out collection tells the player the item will arrive later
                    // instead of reporting a failure.
                    ShowDelayedIAPPopup();
                }

                // The purchase sound plays after any platform success, whether or not the server
                // collection succeeded.
                GameSoundManager.Instance.PlaySound("play_menu_shop_purchase_iap");
            }
        }

        /// <summary>
        /// Also called when PlatformIAPPopupDismissed abandons a purchase, so the player sees the
        /// same message whether the wait timed out there or collection failed here.
        /// </summary>
        private void ShowDelayedIAPPopup()
        {
            mAltTransactionPopup?.QueuePop();
            //Then show a normal "Your item will show up later" popup.
            mDelayedIAPPopup = new NotificationPopupController(UILayer.Popup);
            mDelayedIAPPopup.PushOnTop();
            mDelayedIAPPopup.SetTitle(ENTRY.INBOX_DELAYED_IAP_TITLE);
            mDelayedIAPPopup.SetDescription(ENTRY.INBOX_DELAYED_IAP_DESC);
            mDelayedIAPPopup.SetButtonText(ENTRY.BUTTON_OK);
            mDelayedIAPPopup.OnPop += () => { mDelayedIAPPopup = null; };
        }

        /// <summary>
        /// Buys items using the earthbound currency provider, using a
        /// confirmation overlay to stay on top of the store.
        /// </summary>
        private void OnAttemptIAPPurchase(IAPItemData data)
        {
            // Only one purchase, real-money or offline, can be in flight; a second attempt is
            // logged and dropped.
            if (mCurrentPurchaseId != Guid.Empty)
            {
                LogUtils.Warning("Already attempting a purhcase. Unable to purchase " +
                                 data.StoreId + ".");
                return;
            }

            // Nothing is bought and no purchase ID is set until the player confirms, so cancelling
            // leaves the state unchanged.
            var uselessButRequiredPopup = new ConfirmationPopupController();
            uselessButRequiredPopup.PushQueued();
            uselessButRequiredPopup.SetTitle(STORE.STORE_PURCHASE_CONFIRM_TITLE);
            // The description is formatted from the item's title and CostAlt; if no localization
            // is found it becomes null.
            string popupDescripiton = Ixtarex.Engine.LocalizationExtensions.GetLocalization(Ixtarex.Engine.GameApplication.Instance.World)
                ?.FormatString(STORE.STORE_PURCHASE_CONFIRM_DESC, data.Title, data.CostAlt);
            uselessButRequiredPopup.SetDescription(popupDescripiton);
            uselessButRequiredPopup.SetCancelButton(ENTRY.BUTTON_CANCEL,
                () => { uselessButRequiredPopup?.QueuePop(); });
            uselessButRequiredPopup.SetConfirmButton(ENTRY.BUTTON_CONFIRM, () =>
            {
                uselessButRequiredPopup.QueuePop();
                var pp = PlayerProfile.Instance;
                // The ID is set before IAPBuy, so any transaction callback that follows finds a
                // purchase in flight. The payload sends the current HardCurrency count and player
                // level under user_data as a JSON string.
                mCurrentPurchaseId = Guid.NewGuid();
                // yay user_data!
                var payload = new JObject(
                    new JProperty("user_data",
                        new JObject(
                            new JProperty("hardCurrencyBalance",
                                pp.InventoryData.ItemCount("HardCurrency")),
                            new JProperty("progressIndex", pp.PlayerLevel)
                        )
                    )
                );
                // we need to reattempt the callback if the platform IAP screen showed
                GameApplication.Instance.AppFocusLost -= PlatformIAPPopupShown;
                // Removing the handler before adding it keeps a single subscription even if an
                // earlier purchase left it attached; the handler then arms a wait for focus to
                // come back.
                GameApplication.Instance.AppFocusLost += PlatformIAPPopupShown;
                OizysManager.GetSystem<IAPSystem>().IAPBuy(data.StoreId, payload.ToString());

                //Show a pop up waiting for the transaction to go through.
                mAltTransactionPopup =
                    new NotificationPopupController(UILayer.Popup);
                // The progress popup has no overlay close, button or close button, and the
                // cannot-go-back flag is set. The player therefore stays here until the
                // transaction callback or the focus-return timeout removes it.
                mAltTransactionPopup.PushOnTop();
                mAltTransactionPopup.SetTitle(STORE.STORE_TRANSACTION_TITLE);
                mAltTransactionPopup.SetDescription(STORE.STORE_TRANSACTION_PROGRESS);
                mAltTransactionPopup.OverlayClosable = false;
                mAltTransactionPopup.ButtonVisible = false;
                mAltTransactionPopup.CloseButtonVisible = false;
                GameStateManager.Instance.mShouldShowCannotGoBack = true;
            });
        }

        /// <summary>
        /// Runs on the first focus loss after a purchase starts. It unhooks itself so later losses
        /// are ignored, then arms a one-shot focus-gain handler, again removing it first to avoid a
        /// double subscription.
        /// </summary>
        private void PlatformIAPPopupShown()
        {
            GameApplication.Instance.AppFocusLost -= PlatformIAPPopupShown;
            GameApplication.Instance.AppFocusGained -= PlatformIAPPopupDismissed;
            GameApplication.Instance.AppFocusGained += PlatformIAPPopupDismissed;
        }

        /// <summary>
        /// When focus returns, a purchase that has already finished only closes the transaction
        /// popup. Otherwise the handler waits the IAP wait time, and if the same purchase is still
        /// in flight it abandons it: the ID is cleared and the delayed-item popup replaces the
        /// progress popup.
        /// </summary>
        private async void PlatformIAPPopupDismissed()
        {
            GameApplication.Instance.AppFocusGained -= PlatformIAPPopupDismissed;

            // the transation has already finished, or at least displayed a failure...
            if (mCurrentPurchaseId == Guid.Empty)
            {
                mAltTransactionPopup?.QueuePop();
            }
            else
            {
                // Comparing against this saved copy, not just against Guid.Empty, also keeps the
                // handler from abandoning a newer purchase started during the wait.
                var localCopyCurrentTransaction = mCurrentPurchaseId;

                await Task.Delay(StoreManagerComponent.Instance.IAPPurchaseWaitTime);

                // check this again because we could have triggered the success callback while
                // waiting... which means we'd still show the delayed IAP
                if (mCurrentPurchaseId == localCopyCurrentTransaction)
                {
                    mCurrentPurchaseId = Guid.Empty;
                    mAltTransactionPopup?.QueuePop();
                    ShowDelayedIAPPopup();
                }
            }
        }

        /// <summary>
        /// Gacha items first show the odds popup, and both its confirm path and its info path lead
        /// to the purchase. Other items go through the spend confirmation, or straight to the
        /// purchase.
        /// </summary>
        private void OnAttemptOfflinePurchase(StoreItemData item)
        {
            if (mCurrentPurchaseId != Guid.Empty)
            {
                LogUtils.Warning("Already attempting a purhcase. Unable to purchase " +
                                 item.StoreId + ".");
                return;
            }

            if (item.Category == StoreType.Gacha)
            {
                //show gacha box odds screen
                var popup = new GachaOddsPopupController(item);
                popup.OnConfirm += () => TryPurchaseOfflineItem(item);
                // Opens the odds details, with the cost truncated to an int; confirming there also
                // calls TryPurchaseOfflineItem.
                popup.OnInfo += () => StoreManagerComponent.ShowGachaOddsInfo((int) item.Cost,
                    item.StoreId, () => TryPurchaseOfflineItem(item));
                popup.PushQueued();
            }
            else
            {
                TryOfflineItemPurchaseOrContents(item);
            }
        }

        /// <summary>
        /// Only the Bundles category reloads when the blind bag timer fires; other categories stay
        /// as shown.
        /// </summary>
        private void OnBlindBagTimerElapsed()
        {
            // Check if the category needs reload
            if (mController.CurrentCategory == StoreType.Bundles)
            {
                mController.RefreshCurrent();
            }
        }

        /// <summary>
        /// Clears the in-flight purchase on every response, so the player can buy again. A success
        /// with a profile plays a sound, sends gacha box rewards to the gacha sequence state and
        /// everything else to a rewards popup, then refreshes the category.
        /// </summary>
        private void OnPurchaseTaskCompleted(StoreItemData item, GVSPurchaseItemResponse response)
        {
            mCurrentPurchaseId = Guid.Empty;

            if (response.IsSuccess)
            {
                var profile = PlayerProfile.Instance;

                if (profile != null)
                {
                    // Only the free blind bag item gets the gacha sound; every other success,
                    // gacha boxes included, gets the regular purchase sound.
                    if (item.StoreId == "BlindBagRewards_Free")
                    {
                        GameSoundManager.Instance.PlaySound(
                            "play_menu_gacha_purchase");
                    }
                    else
                    {
                        GameSoundManager.Instance.PlaySound(
                            "play_menu_shop_purchase_igc");
                    }

                    var gachaBoxName = item.StoreId;

                    // An item counts as a gacha box when its store ID is a key in the gacha box
                    // table.
                    bool isGachaBox = GameDatabase.Instance.GachaBoxes.ContainsKey(gachaBoxName);

                    if (isGachaBox)
                    {
                        var gachaBox = GameDatabase.Instance.GachaBoxes[gachaBoxName];
                        var gameStateManager = GameStateManager.Instance;

                        if (gameStateManager != null)
                        {
                            var gachaRewards = new List<GachaReward>();
                            
                            // Each awarded item becomes a gacha reward. Its VFX is copied from the
                            // box's possible reward with the same ID and quantity, and a reward
                            // with no exact match is added without SetVFX.
                            foreach (var thing in response.ItemsAwarded)
                            {
                                var gachaReward = new GachaReward(thing.Key, thing.Value);
                                var matchReward = gachaBox.GetAllPossibleGachaBoxRewards()
                                    .Find(e => e.Id == thing.Key && e.Quantity == thing.Value);
                                if (matchReward != null)
                                {
                                    gachaReward.SetVFX(matchReward.VFX);
                                }
                                gachaRewards.Add(gachaReward);   
                            }

                            gameStateManager.GoToState<GSGachaSequence>(new GSGachaSequence(
                                    item.StoreId,
                                    gachaRewards//Already a collection of all rewards.
                                )
                            );
                        }
                    }
                    else
                    {
                        var popup = new APRewardsPopupController();
                        foreach (var thing in response.ItemsAwarded)
                        {
                            popup.AddRewardToList(thing.Key, thing.Value, false);
                        }
                        popup.PushQueued(new PopupPushParams(false) {AnimatePopUp = false});
                        popup.OnExitRequested += () => { popup.PopIfTopmost(); }; 
                    }

                    // Runs after either reward path; a null profile returns early and skips this
                    // refresh.
                    mController.RefreshCurrent();
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Store, slot, mismatch and consume failures reload the category. Not enough
                // currency shows the shortage popup using the current inventory count, or 0
                // without a profile. Any other code shows nothing.
                switch (response.ResponseCode)
                {
                    //none of these should occur.  all categories should have a valid refresh time.  but if they somehow do surface then we need to refresh
                    case TorNetServerManager.ResponseCodes
                        .GameVerificationSystemFailedStoreDoesntExist:
                    case TorNetServerManager.ResponseCodes
                        .GameVerificationSystemFailedSlotDoesntExist:
                    case TorNetServerManager.ResponseCodes
                        .GameVerificationSystemFailedItemPurchaseRequestMismatch:
                    case TorNetServerManager.ResponseCodes
                        .GameVerificationSystemFailedItemPurchaseFailedToConsumeCurrency:
                        mController.RefreshCurrent();
                        break;
                    //should never surface if the back end doesn't allow the resource cost to go negative on purchase!
                    case TorNetServerManager.ResponseCodes
                        .GameVerificationSystemFailedItemPurchaseNotEnoughCurrency:
                        ShowNECPopup(item.Currency, (long) item.Cost,
                            PlayerProfile.Instance?.InventoryData.ItemCount(item.Currency
                                .ToString()) ?? 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Closes the previous shortage popup only if it is topmost, plays the no-money sound, and
        /// asks for the difference between cost and owned amount. Example: a cost of 500 with 320
        /// owned gives a popup for 180.
        /// </summary>
        private void ShowNECPopup(StoreCurrency currency, long cost, long ownedCurrency)
        {
            mNECPopup?.PopIfTopmost();
            GameSoundManager.Instance.PlaySound("play_menu_shop_nomoney");

            var amount = cost - ownedCurrency;

            mNECPopup = new Components.UI.NotEnoughResourcesPopupController(
                currency.ToString(), amount);

            mNECPopup.PushQueued();
        }

        private void TryOfflineItemPurchaseOrContents(StoreItemData item)
        {
            string popupDescription =  Ixtarex.Engine.LocalizationExtensions.GetLocalization(Ixtarex.Engine.GameApplication.Instance.World).FormatString(ENTRY.SPEND_CONFIRMATION_PURCHASE_ITEM,
                item.Title);

            // Items with a positive cost outside the Tutorial category need a spend confirmation;
            // free items and tutorial items are bought at once.
            if ((item.Cost > 0) && !(item.Category == StoreType.Tutorial))
            {
                // The earlier spend popup is queued to pop, so only this one can confirm a
                // purchase.
                mSpendPopup?.QueuePop();
         
                mSpendPopup = new SpendConfirmationPopupController((long) item.Cost,
                    item.Currency, popupDescription);

                mSpendPopup.OnConfirm += () =>
                {
                    TryPurchaseOfflineItem(item);
                };
                mSpendPopup.PushQueued();
            }
            else
            {
                TryPurchaseOfflineItem(item);
            }
        }

        /// <summary>
        /// Takes the purchase slot only when none is in flight, so a second confirm during a
        /// pending purchase does nothing. The store manager's response goes to
        /// OnPurchaseTaskCompleted, which clears the ID.
        /// </summary>
        private async void TryPurchaseOfflineItem(StoreItemData item)
        {
            if (mCurrentPurchaseId == Guid.Empty)
            {
                mCurrentPurchaseId = Guid.NewGuid();

                LogUtils.Assert(item.StoreItem != null, "");

                if (item.StoreItem != null)
                {
                    //perform purchase
                    var res =
                       await  StoreManagerComponent.Instance.TryPurchaseOfflineItem(item.Category, item.Slot, item.StoreItem);

                    OnPurchaseTaskCompleted(item, res);
                }
            }
        }

        /// <summary>
        /// Applies a server-confirmed refresh locally: it deducts the cost from inventory, removes
        /// the category's saved store data, and raises the refresh count for age-restricted
        /// players. It then sends a currency-spent tracking event and fetches the new category
        /// config, refreshing the controller if that fetch succeeds.
        /// </summary>
        private void OnStoreRefreshCompleted(StoreType store, StoreCurrency currencyType, int cost, GVSRefreshStoreResponse respose)
        {
            mSpendPopup?.QueuePop();

            //If successful then remove the refresh cost from the user's currency and clear the user's time to refresh for that category.  The store already refreshed the category on the back end
            var profile = PlayerProfile.Instance;

            if (profile != null)
            {
                if (respose.IsSuccess)
                {
                    profile.InventoryData.AddItem(currencyType.ToString(), -cost, false);
                    profile.StoreProfileData.Stores.Remove(store);

                    if (profile.ProfileFieldsData.IsPlayerAgeRestricted())
                    {
                        profile.CoppaProfileData.StoreTimesRefreshed++;
                    }

                    // Guild, Arena and Mashup have their own tracking actions; every other
                    // category uses the general store refresh action.
                    TRACKING_SPEND_ACTION TrackingActionForRefreshCategory =
                        TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_GENERAL_STORE_REFRESH;
                    switch (store)
                    {
                        case StoreType.Guild:
                            TrackingActionForRefreshCategory =
                                TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_GUILD_STORE_REFRESH;
                            break;
                        case StoreType.Arena:
                            TrackingActionForRefreshCategory =
                                TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_ARENA_STORE_REFRESH;
                            break;
                        case StoreType.Mashup:
                            TrackingActionForRefreshCategory =
                                TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_MASHUP_STORE_REFRESH;
                            break;
                    }

                    TrackingEventHelper.CreateCurrencySpentEvent(
                        TrackingEventHelper.ResolveCurrencyId(currencyType.ToString()), cost, 0, 0, 1,
                        TRACKING_SCREEN.TRACKING_SCREEN_SHOP, TrackingActionForRefreshCategory, 0);

                    // This runs on the calling context, so RefreshCategory is called on the
                    // same context as the game loop.
                    _ = ((Func<Task>)(async () =>
                    {
                        //get the new refreshed category to update the ui.  Could do this via the OnOfflineStoreUpdated callback, but no reason making if complex if you don't have to
                        var result = await TorNetServerManager.Instance.SendGetStoreConfig(store);
                        // The controller refreshes only after the new config arrives; a failed
                        // fetch leaves the old items on screen.
                        if (result.IsSuccess)
                        {
                            mController?.RefreshCategory();
                        }
                    }))();
                }
                else
                {
                    // Mirrors a failed purchase: mismatch codes reload the category, a currency
                    // shortage shows the shortage popup for the refresh cost, and any other code
                    // is ignored.
                    switch (respose.ResponseCode)
                    {
                        //should never surface unless a malicious user is attempting to game the system
                        case TorNetServerManager.ResponseCodes
                            .GameVerificationSystemFailedStoreDoesntExist:
                        case TorNetServerManager.ResponseCodes
                            .GameVerificationSystemFailedSlotDoesntExist:
                        case TorNetServerManager.ResponseCodes
                            .GameVerificationSystemFailedItemPurchaseRequestMismatch:
                        case TorNetServerManager.ResponseCodes
                            .GameVerificationSystemFailedItemPurchaseFailedToConsumeCurrency:
                            mController?.RefreshCategory();
                            break;
                        //should never surface if the back end doesn't allow the resource cost to go negative on purchasing store item!
                        case TorNetServerManager.ResponseCodes
                            .GameVerificationSystemFailedItemPurchaseNotEnoughCurrency:
                            ShowNECPopup(currencyType, cost,
                                PlayerProfile.Instance?.InventoryData.ItemCount(currencyType.ToString()) ?? 0);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the refresh popup in one of three forms. Players without the age restriction get
        /// a plain cost confirmation. Age-restricted players under the limit get one that also
        /// shows used and maximum refreshes, and those at or over the limit get the limit message
        /// with no confirm handler. Example: with a limit of 3 and 3 refreshes used, the third form
        /// is chosen.
        /// </summary>
        private void OnRefreshCategory(StoreType store)
        {
            var profile = PlayerProfile.Instance;

            if (profile != null)
            {

                (int cost, StoreCurrency currencyType) = StoreManagerComponent.Instance.GetStoreRefreshCost(store);
                string title = StoreManagerComponent.Instance.GetTitleByStoreType(store);
                string popupDescription =  Ixtarex.Engine.LocalizationExtensions.GetLocalization(Ixtarex.Engine.GameApplication.Instance.World).FormatString(ENTRY.SPEND_CONFIRMATION_REFRESH_ITEM, title);
                bool bIsAgeRestricted = profile.ProfileFieldsData.IsPlayerAgeRestricted();

                mSpendPopup?.QueuePop();
                
                bool bCanRefresh = true;

                if (!bIsAgeRestricted)
                {
                    mSpendPopup = new SpendConfirmationPopupController(cost, currencyType, popupDescription);
                }
                else if (bIsAgeRestricted && profile.CoppaProfileData.StoreTimesRefreshed < StoreManagerComponent.Instance.CoppaMaxTimesRefreshed)
                {
                    mSpendPopup = new SpendConfirmationPopupController(cost, STORE.REFRESH_SHOP_TITLE, popupDescription,
                        PlayerProfile.Instance.CoppaProfileData.StoreTimesRefreshed,
                        StoreManagerComponent.Instance.CoppaMaxTimesRefreshed, store, currencyType, "", false);
                }
                else
                {
                    mSpendPopup = new SpendConfirmationPopupController(cost, STORE.REFRESH_SHOP_TITLE,
                        STORE.COPPA_REFRESH_LIMIT_DESC,
                        PlayerProfile.Instance.CoppaProfileData.StoreTimesRefreshed,
                        StoreManagerComponent.Instance.CoppaMaxTimesRefreshed, store, currencyType, "", false);
                    bCanRefresh = false;
                }

                if (bCanRefresh)
                {
                    // Confirming sends the refresh with the currency name and cost, then hands the
                    // response to OnStoreRefreshCompleted.
                    mSpendPopup.OnConfirm += async () =>
                    {
                        //refresh the category
                        var response =
                           await TorNetServerManager.Instance.SendRefreshStore(store,
                                    currencyType.ToString(), cost);

                        OnStoreRefreshCompleted(store, currencyType, cost, response);
                    };
                }

                // All three forms are pushed, so a player at the limit still sees why the refresh
                // is unavailable.
                mSpendPopup.PushQueued();
            }
            else
            {
                return;
            }
        }
    }
}
