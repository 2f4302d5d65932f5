/*
 * Builds a menu that shows where one inventory item can be obtained, with one card per source laid
 * out in a horizontal list. The constructor looks the item up in the resource database.
 * OnSetupView then fills the title, SetupFilterList creates and initialises the card objects for
 * each location type, and SetupSourceList binds them to the list so that OnSourceItemSet hands
 * each clip it fills to its card. Each ResourceCardBase subclass chooses a frame with
 * GoToCardFrame, fills it with SetCardData and reacts to taps by changing game state or opening a
 * popup. The location filters rebuild FilteredResourceCards from CachedResourceCards, and
 * UpdateTimers forwards OnUpdate to the cards that have clips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manhattan;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.ResourceFinder;
using UserInterface;
using static UserInterface.UIUtils;
using Common;
using Game.Utils;
using Game.Localization;

namespace Game.Components.UI
{
    /// <summary>
    /// Menu controller for the resource finder. It owns one rewards popup that every battle card
    /// shares. It also keeps three card collections in step: FilterList, CachedResourceCards and
    /// FilteredResourceCards, where the index of a card in FilteredResourceCards is the data index
    /// of its clip in mView.SourceList.
    /// </summary>
    [AssociatedView(typeof(SwfResourceFinderMenuView))]
    public class ResourceFinderMenuController : MenuController
    {
        /// <summary>
        /// Assigned in OnSetupView. UpdateTimers checks it for null before touching the list.
        /// </summary>
        protected SwfResourceFinderMenuView mView;
        /// <summary>
        /// Fetched from the active world on every access rather than cached, so each use reads the
        /// component that is active at that moment.
        /// </summary>
        public ResourceDatabase ResourceDB => GameApplication.Instance.World.GetActiveComponent<ResourceDatabase>();
        /// <summary>
        /// Becomes true only in OnBattleResultsComplete, after a sim battle's reward popup has been
        /// exited.
        /// </summary>
        public bool HasLooted { get; private set; } = false;

        /// <summary>
        /// One checkbox in the location filter bar. Checked starts true, so every location is shown
        /// when the menu opens.
        /// </summary>
        public class ResourceFinderFilterEntry
        {
            public ResourceLocationType Location;
            public bool Checked = true;
            public ResourceFinderFilterEntry(ResourceLocationType type)
            {
                Location = type;
            }
        }

        /// <summary>
        /// Ordered filter entries. SetupFilterList adds them as Campaign, Event, Achievement,
        /// Challenge, Neighbourhood, Store, and this order also decides the order in which cards
        /// are re-added when filters change.
        /// </summary>
        List<ResourceFinderFilterEntry> FilterList = null;
        /// <summary>
        /// Every card that passed its Init, keyed by location type. Each location added to
        /// FilterList also gets a key here, which RefreshFilterItems and
        /// OnFilterRefreshButtonTapped rely on when they index by filter.Location.
        /// </summary>
        Dictionary<ResourceLocationType, List<ResourceCardBase>> CachedResourceCards = null;
        /// <summary>
        /// Cards currently bound to mView.SourceList. This list is rebuilt in place rather than
        /// replaced, and SourceList.DataLength is reset after each rebuild.
        /// </summary>
        List<ResourceCardBase> FilteredResourceCards = null;

        /// <summary>
        /// A single popup instance passed to every battle, challenge and event card, so all sim
        /// results are shown through it and its OnLoot and OnExitRequested events reach every
        /// subscriber.
        /// </summary>
        private APRewardsPopupController mRewardsPop = new APRewardsPopupController();
        /// <summary>
        /// The database entry listing this item's sources by location type. It stays null when the
        /// item has no entry, in which case no cards are built and the list shows its empty
        /// message.
        /// </summary>
        ResourceFinderEntry TargetRewardInfo;

        private string mItemId;
        /// <summary>
        /// A value of zero or less means no target amount is shown next to the owned count.
        /// UpdateAmountOwned replaces it with the shard requirement when the item is a minifig
        /// shard.
        /// </summary>
        private long mRequiredAmount = -1;

        /// <summary>
        /// Reads the item's source table at construction. The popup's exit handler is attached only
        /// when a source table exists, because only then can battle cards that use the popup be
        /// created.
        /// </summary>
        public ResourceFinderMenuController(string initialItemId, long requiredAmount = -1)
        {
            mItemId = initialItemId;
            mRequiredAmount = requiredAmount;
            if (ResourceDB.RewardLookup.ContainsKey(mItemId))
            {
                TargetRewardInfo = ResourceDB.RewardLookup[mItemId];
                mRewardsPop.OnExitRequested += OnBattleResultsComplete;
            }
        }

        /// <summary>
        /// Base for every card shown in the source list. OnCreate runs GoToCardFrame before
        /// SetCardData, because the frame chosen decides which child modules the data is written
        /// into. Subclasses override the virtual hooks to supply the frame label, fill the clip and
        /// react to updates and removal.
        /// </summary>
        public class ResourceCardBase
        {
            public ResourceLocationType Location;
            public ResourceFinderInfoBase ResourceInfo;
            /// <summary>
            /// The resource database container, passed to every card. Battle cards use it as the
            /// parent when they instantiate a battle template in Init.
            /// </summary>
            public GameObject ContainerObject;
            /// <summary>
            /// The item being searched for. It is used to highlight matching rewards and is passed
            /// to tracking events.
            /// </summary>
            protected string ItemId { get; set; }

            public ResourceCardBase(string itemId, ResourceLocationType type, ResourceFinderInfoBase data, GameObject tempObject)
            {
                ItemId = itemId;
                Location = type;
                ResourceInfo = data;
                ContainerObject = tempObject;
            }

            protected virtual void SetCardData(SwfResourceSourceCard clip)
            {
            }

            protected virtual void GoToCardFrame(SwfResourceSourceCard clip)
            {
            }

            /// <summary>
            /// Sizes the subtitle backing shape to fit the title text. It jumps BGContainer to the
            /// given frame label and then looks up a child named "Backer" followed by the resulting
            /// frame number, so each frame has to contain a nine-slice with that name. Example:
            /// title text 200 wide and 30 high gives a backer 246 by 42; text 400 wide is capped at
            /// 394.
            /// </summary>
            protected virtual void ResizeSubtitleBacker(SwfResourceSourceCard clip, string backerFrameLabel = "None")
            {
                clip.Subtitle.BGContainer.GotoAndStop(backerFrameLabel);
                var backer = clip.Subtitle.BGContainer.GetChildByName<SwfNineSlice>($"Backer{clip.Subtitle.BGContainer.CurrentFrame}");
                var titleTF = clip.Subtitle.TitleTF;
                var infoTF = clip.Subtitle.InfoTF;

                backer.Resize(Math.Min(titleTF.RawTextField.TextWidth + 46, 394), titleTF.RawTextField.TextHeight + 12);
                // Puts the divider just under the bottom edge of the background container, half a
                // unit up so that the two overlap.
                clip.Subtitle.Divider.Y = clip.Subtitle.BGContainer.Y + clip.Subtitle.BGContainer.Height - 0.5f;
                // Places the info text flush with the title's right edge, unless that would be
                // farther right than 8 units past the backer. The smaller of the two X values
                // wins.
                infoTF.X = Math.Min(titleTF.X + titleTF.Width - infoTF.Width, clip.Subtitle.BGContainer.X + clip.Subtitle.BGContainer.Width + 8);
            }

            /// <summary>
            /// Called by the controller's OnSourceItemSet each time the list fills a clip for this
            /// card's index, so all of it may run several times for the same card.
            /// </summary>
            public virtual void OnCreate(MovieClip flashItem)
            {
                var clip = flashItem as SwfResourceSourceCard;
                GoToCardFrame(clip);
                SetCardData(clip);

                clip.CategoryIcon.SwapImage(GetTitleCategoryIcon(Location), UIUtils.MovieClipScaleMode.ConstrainAll);
            }

            public virtual void OnUpdate(MovieClip flashItem)
            {
            }

            public virtual void OnRemove(MovieClip flashItem)
            {
            }

            /// <summary>
            /// The base card reports failure. Only subclasses that override this can report
            /// success, and SetupFilterList caches a battle-type card only when Init returns true.
            /// </summary>
            public virtual bool Init()
            {
                return false;
            }
        }

        /// <summary>
        /// Card for one campaign battle that can drop the item. It shows the battle's rewards,
        /// plays left, star rating and battle/sim buttons, and it can run a sim battle directly
        /// through the shared rewards popup. Challenge and event cards derive from it and reuse
        /// Init, SetRemainingPlays, SetRewardsList and the tap handlers.
        /// </summary>
        public class ResourceBattleCard : ResourceCardBase
        {
            public string CampaignNameLocKey;
            public string CampaignId;
            public string BattleName;
            string mTemplateName;
            protected bool bIsBattleUnlocked;
            protected bool bIsBattleAvailable;
            APRewardsPopupController mRewardsPopup;
            BattleRewards mBattleRewards;
            BattleDefinition mBattleDefinition;
            BattleData mBattleData;
            /// <summary>
            /// In Init, this is built without first-time rewards once the battle has at least one
            /// star. Before that, it is the battle's full reward list.
            /// </summary>
            public List<RewardInfo> RewardList;
            protected Campaign SourceCampaign;

            /// <summary>
            /// Set only in SetCardData once the battle is unlocked and available, so it stays null
            /// until then. Every call site therefore uses a null-conditional invoke.
            /// </summary>
            protected Action RefreshPlays;
            int EnergyCost = 0;
            int LootCost = 0;
            /// <summary>
            /// The star rating read from the player's completion data. Zero means never completed,
            /// and it also gates the sim button, which needs three stars.
            /// </summary>
            int mStarRating = 0;

            /// <summary>
            /// Subscribes to the shared popup's OnLoot so that looting from any card refreshes this
            /// card's play count once RefreshPlays exists. The campaign is looked up among the
            /// regular campaigns; subclasses may replace it afterwards.
            /// </summary>
            public ResourceBattleCard(string itemId, ResourceFinderInfoBase data, GameObject tempObject, APRewardsPopupController rewardPopup) : base(itemId, ResourceLocationType.Campaign, data, tempObject)
            {
                mRewardsPopup = rewardPopup;
                mRewardsPopup.OnLoot += () => { RefreshPlays?.Invoke(); };
                var battleData = ResourceInfo as ResourceFinderBattleInfo;
                CampaignNameLocKey = battleData.CampaignNameLocKey;
                CampaignId = battleData.CampaignId;
                SourceCampaign = CampaignManagerComponent.Instance.Campaigns.Find(c => c.CampaignId == CampaignId);
            }

            /// <summary>
            /// Resolves the battle template and player progress and reports whether the card can be
            /// shown. It returns false when the campaign was not found, when the chapter or battle
            /// index is out of range, or when the template lacks a BattleDefinition or
            /// BattleRewards component.
            /// </summary>
            public override bool Init()
            {
                var battleData = ResourceInfo as ResourceFinderBattleInfo;

                if (SourceCampaign == null)
                    return false;

                // Index guard: for example, Chapter 3 in a campaign with 3 chapters, or Battle 5
                // in a chapter with 5 templates, is out of range and rejects the card.
                if (battleData.Chapter >= SourceCampaign.Chapters.Count || battleData.Battle >= SourceCampaign.Chapters[battleData.Chapter].BattleDefTemplates.Count)
                    return false;

                var chapter = SourceCampaign.Chapters[battleData.Chapter];
                mTemplateName = chapter.BattleDefTemplates[battleData.Battle];
                var campaignData = PlayerProfile.Instance?.CampaignProfileData;
                var chapterData = campaignData?.GetChapterCompletionData(SourceCampaign.CampaignId, battleData.Chapter);
                if (chapterData != null)
                {
                    CampaignNodeData battleCompletionData = null;
                    // TryGetValue leaves battleCompletionData null when this template has never
                    // been completed, which keeps the star rating at 0.
                    chapterData.CompletedBattleData.TryGetValue(mTemplateName, out battleCompletionData);

                    if (battleCompletionData != null)
                    {
                        mStarRating = battleCompletionData.StarRating;
                    }
                }

                // The template is instantiated only to read its definition and reward components,
                // then destroyed straight away. The two component references are used after the
                // object is gone.
                GameObject go = Common.TemplateUtils.CreateObject(ContainerObject, mTemplateName);
                mBattleRewards = go.GetComponent<BattleRewards>();
                mBattleDefinition = go.GetComponent<BattleDefinition>();
                go.Destroy();

                if (mBattleDefinition == null || mBattleRewards == null)
                    return false;

                // Once the battle has been cleared, first-time rewards can no longer drop, so they
                // are left out of the list shown on the card.
                if (mStarRating > 0)
                {
                    RewardList = new List<RewardInfo>();
                    foreach (var reward in mBattleRewards.Rewards)
                    {
                        if (!reward.FirstTimeReward)
                        {
                            RewardList.Add(reward);
                        }
                    }
                }
                else
                {
                    RewardList = mBattleRewards.Rewards;
                }

                BattleName = mBattleDefinition.BattleName;
                EnergyCost = mBattleDefinition.EnergyCost;
                LootCost = mBattleDefinition.LootCost;


                mBattleData = new BattleData(CampaignManagerComponent.Instance?.GameObject, mTemplateName, SourceCampaign.Chapters[battleData.Chapter], battleData.Chapter, bIsBattleUnlocked);

                // The unlock state comes from the campaign manager for this chapter and battle. An
                // unlocked battle is marked available at once, which selects the "campaigns" frame
                // rather than "campaign_timer".
                bIsBattleUnlocked = CampaignManagerComponent.Instance.IsBattleUnlocked(SourceCampaign, battleData.Chapter, battleData.Battle);
                if (bIsBattleUnlocked)
                {
                    bIsBattleAvailable = true;
                }
                else
                {
                    bIsBattleAvailable = false;
                }

                return true;
            }

            /// <summary>
            /// After the base sets the frame, fills the card and swaps the category icon, the card
            /// title is replaced with the campaign name key.
            /// </summary>
            public override void OnCreate(MovieClip flashItem)
            {
                base.OnCreate(flashItem);
                var clip = flashItem as SwfResourceSourceCard;

                clip.TitleTF.SetText(CampaignNameLocKey);
            }

            /// <summary>
            /// Fills a campaign card. An unlocked battle shows a node icon for its stars, the plays
            /// left, the energy icon and either the battle/sim costs or the skip-timer button. A
            /// locked battle shows the lock frame and a generic reason. Both then set the subtitle
            /// and reward list.
            /// </summary>
            protected override void SetCardData(SwfResourceSourceCard clip)
            {
                var info = ResourceInfo as ResourceFinderBattleInfo;

                if (bIsBattleUnlocked)
                {
                    // Node icon frames start at 1, so 0 stars shows frame 1 and 3 stars shows
                    // frame 4.
                    clip.NodeIcon.GotoAndStop(mStarRating + 1);

                    // Keeps a closure over this clip's buttons, so the OnLoot event and sim taps
                    // can refresh the play count on the clip currently showing this card.
                    RefreshPlays = () => SetRemainingPlays(clip.Remaining, clip.CampaignBattleButton, clip.CampaignSimButton);
                    RefreshPlays();

                    var campaignManager = CampaignManagerComponent.Instance;
                    var gameDatabase = GameDatabase.Instance;
                    // Default energy item. It is replaced by the campaign's own energy type, and
                    // if the id is not among regular campaigns, by the matching event campaign's
                    // energy type.
                    string energyId = "Energy";
                    var campaign = campaignManager.Campaigns.FirstOrDefault(c => c.CampaignId == info.CampaignId);
                    if (campaign != null)
                    {
                        energyId = campaign.EnergyUsed;
                    }
                    else
                    {
                        EventCampaignData eventCampaign = campaignManager.GetEventCampaignByCampaignId(info.CampaignId, false);
                        LogUtils.Assert(eventCampaign != null, $"Unable to find Event / Campaign with name of {info.CampaignId}");
                        if (eventCampaign != null)
                        {
                            energyId = eventCampaign.Campaign.EnergyUsed;
                        }
                    }
                    string currencyImage = GameDatabase.Instance.TryGetCurrencyItem(energyId).GetFullImagePathWithStroke();
                    clip.CampaignBattleButton.EnergyType.Placeholder.SwapImage(currencyImage, UIUtils.MovieClipScaleMode.ConstrainAll);
                    clip.CampaignSimButton.EnergyType.Placeholder.SwapImage(currencyImage, UIUtils.MovieClipScaleMode.ConstrainAll);


                    if (!bIsBattleAvailable)
                    {
                        clip.BattleReplay.PlayableInTF.SetText(CAMPAIGNS.BATTLE_PLAYABLE_IN);
                        clip.SkipReplayButton.CostTF.SetText(mBattleDefinition.SkipTimerCost);

                        // Removing before adding keeps exactly one handler when SetCardData runs
                        // again for the same clip, as it does from OnUpdate.
                        clip.SkipReplayButton.ButtonTap -= OnSkipTimerButtonTapped;
                        clip.SkipReplayButton.ButtonTap += OnSkipTimerButtonTapped;

                    }
                    else
                    {
                        clip.CampaignBattleButton.LabelTF.SetText(ENTRY.BUTTON_BATTLE);
                        clip.CampaignBattleButton.CostTF.SetText(EnergyCost);
                        clip.CampaignSimButton.LabelTF.SetText(ENTRY.BUTTON_SIM);
                        clip.CampaignSimButton.CostTF.SetText(LootCost);
                    }
                }
                else
                {
                    clip.NodeIcon.GotoAndStop("Locked");
                    clip.Lock.ReasonTF.SetText(CAMPAIGNS.LOCK_CAMPAIGN_BATTLE_GENERIC);
                }

                var titleTF = clip.Subtitle.TitleTF;
                var infoTF = clip.Subtitle.InfoTF;
                titleTF.TextColor = 0xc8c8e1;
                // The existing comment notes that clips resize to the text, which is why the
                // subtitle text is set before ResizeSubtitleBacker measures it.
                titleTF.SetText(CAMPAIGNS.CHAPTER_MISSION_TITLE, BattleName); // clips resize based on text bounds
                infoTF.SetText(string.Empty);
                ResizeSubtitleBacker(clip);

                SetRewardsList(clip);
            }

            /// <summary>
            /// Shows how many attempts are left and enables or disables the buttons to match.
            /// Example: 2 left shows the count in #f0c350 and enables both buttons, as long as the
            /// sim has 3 stars. 0 left shows #ff4e00 and disables both. A negative count hides the
            /// counter but leaves both buttons enabled, unless the sim lacks 3 stars.
            /// </summary>
            protected void SetRemainingPlays(BattlesRemainingContainer remainingClip, SwfButtonSimple battleBtn, SwfButtonSimple simBtn)
            {
                if (remainingClip == null) return;
                var info = ResourceInfo as ResourceFinderBattleInfo;
                int remaining = CampaignManagerComponent.Instance.GetRemainingNodeAttempts(CampaignId, mBattleDefinition, mTemplateName, info.Chapter, info.Battle);
                // The colour is formatted as lowercase hex below, so 0xF0C350 becomes "#f0c350" in
                // the text markup.
                uint battleColor = remaining > 0 ? (uint)0xF0C350 : 0xff4e00;

                remainingClip.TF.SetText(CAMPAIGNS.PLAYS_REMAINING, "#" + battleColor.ToString("x"), remaining);
                remainingClip.Visible = remaining >= 0;

                if (battleBtn != null)
                {
                    battleBtn.ButtonTap -= OnBattleButtonTapped;
                    battleBtn.ButtonTap += OnBattleButtonTapped;
                    battleBtn.Disabled = remaining == 0;
                }

                if (simBtn != null)
                {
                    simBtn.ButtonTap -= OnSimButtonTapped;
                    simBtn.ButtonTap += OnSimButtonTapped;
                    // Sim is allowed only with plays left and a three-star rating on this battle.
                    simBtn.Disabled = remaining == 0 || mStarRating < 3;
                }
            }

            /// <summary>
            /// Binds the card's reward strip to RewardList. The negative spacings make adjacent
            /// reward cells overlap. Handlers are removed before being added so repeated calls from
            /// SetCardData do not stack them, and DataLength is assigned last, once the handlers
            /// are in place.
            /// </summary>
            protected void SetRewardsList(SwfResourceSourceCard clip)
            {
                GridLayout layout = new GridLayout
                {
                    Orientation = GridLayout.GridLayoutOrientation.horizontal,
                    CellWidth = 0.25f,
                    HSpacing = -48f,
                    VSpacing = -32f
                };

                clip.BattleCardModule.RewardList.Init(typeof(SwfBattleModuleRewardListButton), layout);
                clip.BattleCardModule.RewardList.OnItemSet -= OnRewardItemSet;
                clip.BattleCardModule.RewardList.OnItemTapped -= OnRewardItemTapped;
                clip.BattleCardModule.RewardList.OnItemSet += OnRewardItemSet;
                clip.BattleCardModule.RewardList.OnItemTapped += OnRewardItemTapped;
                clip.BattleCardModule.RewardList.DataLength = RewardList.Count;
            }

            protected override void GoToCardFrame(SwfResourceSourceCard clip)
            {
                if (bIsBattleUnlocked)
                {
                    clip.GotoAndStop(bIsBattleAvailable ? "campaigns" : "campaign_timer");
                }
                else
                {
                    clip.GotoAndStop("campaign_locked");
                }
            }

            /// <summary>
            /// A card drawn on the "campaign_timer" frame is switched back to the available frame
            /// and redrawn on the next update. Inside this branch bIsBattleUnlocked is true, so the
            /// assignment always sets availability to true.
            /// </summary>
            public override void OnUpdate(MovieClip flashItem)
            {
                if (bIsBattleUnlocked)
                {
                    var clip = flashItem as SwfResourceSourceCard;
                    if (clip.CurrentLabel == "campaign_timer")
                    {
                        bIsBattleAvailable = bIsBattleUnlocked;
                        GoToCardFrame(clip);
                        SetCardData(clip);
                    }
                }
            }

            /// <summary>
            /// Detaches every handler this card may have attached to the clip, checking each child
            /// for null because the current frame may not contain all of them.
            /// </summary>
            public override void OnRemove(MovieClip flashItem)
            {
                base.OnRemove(flashItem);

                var clip = flashItem as SwfResourceSourceCard;

                if (clip.CampaignBattleButton != null)
                {
                    clip.CampaignBattleButton.ButtonTap -= OnBattleButtonTapped;
                }
                if (clip.CampaignSimButton != null)
                {
                    clip.CampaignSimButton.ButtonTap -= OnSimButtonTapped;
                }

                if (clip.BattleCardModule != null && clip.BattleCardModule.RewardList != null)
                {
                    clip.BattleCardModule.RewardList.OnItemSet -= OnRewardItemSet;
                    clip.BattleCardModule.RewardList.OnItemTapped -= OnRewardItemTapped;
                }

                if (clip.SkipReplayButton != null)
                {
                    clip.SkipReplayButton.ButtonTap -= OnSkipTimerButtonTapped;
                }
            }

            /// <summary>
            /// Fills one reward icon. A notification dot appears when the reward's item is in the
            /// MaterialNeeded notification list. The icon is dimmed to 0.3 alpha while the battle
            /// is unavailable, and it is marked selected when it is the item being searched for.
            /// </summary>
            void OnRewardItemSet(MovieClip clip, int index)
            {
                var itemClip = clip as SwfBattleModuleRewardListButton;

                // Guards against the list asking for an index beyond RewardList, for example after
                // the list has changed.
                if (index >= RewardList.Count)
                    return;

                var reward = RewardList[index];

                if (reward != null)
                {
                    bool showNotification = false;
                    var nm = NotificationManager.Instance;
                    if (nm != null && nm.Contains(NotificationType.MaterialNeeded))
                    {
                        showNotification = nm.Get<CloneableList<Game.Components.Notifications.ItemIdNotificationData>>(NotificationType.MaterialNeeded).Select(n => n.ID).Contains(reward.Key);
                    }
                    itemClip.NotificationMini.Visible = showNotification;

                    itemClip.Alpha = bIsBattleAvailable ? 1f : 0.3f;
                    itemClip.FirstTime.Visible = reward.FirstTimeReward;
                    itemClip.Selected.Visible = ItemId == reward.Key;
                    string amountDisplay;
                    // Fixed drops show the exact amount, while ranges show the minimum with a
                    // plus. For example, 5 to 5 shows "5" and 5 to 8 shows "5+".
                    if (reward.MinimumAmount == reward.MaximumAmount)
                    {
                        amountDisplay = $"{reward?.MinimumAmount}";
                    }
                    else
                        amountDisplay = $"{reward?.MinimumAmount}+";
                    CollectibleClipUtils.SwapCollectibleClipWithAmount(itemClip.Icon, reward.Key, amountDisplay, false);
                }
            }

            /// <summary>
            /// Opens the item description popup for the tapped reward, with the same index guard as
            /// OnRewardItemSet.
            /// </summary>
            void OnRewardItemTapped(MovieClip clip, int index)
            {
                if (index >= RewardList.Count)
                    return;

                var reward = RewardList[index];
                var pop = new ItemDescriptionPopupController(reward.Key);
                pop.PushOnTop(null);
            }

            /// <summary>
            /// Pays hard currency to refresh a battle's attempts. With too little currency it opens
            /// a not-enough popup for the shortfall, for example 30 owned against a cost of 50 asks
            /// for 20. Otherwise it asks for confirmation and refreshes only if the player
            /// confirms.
            /// </summary>
            void OnSkipTimerButtonTapped(object sender, EventArgs touchEvent)
            {
                var profile = PlayerProfile.Instance;
                var ownedCurrency = profile.InventoryData.ItemCount("HardCurrency");
                if (ownedCurrency < mBattleDefinition.SkipTimerCost)
                {
                    long cost = mBattleDefinition.SkipTimerCost - ownedCurrency;
                    var nec = new NotEnoughResourcesPopupController("HardCurrency", cost);
                    nec.PushQueued();
                }
                else
                {
                    string promptStr = ENTRY.SPEND_CONFIRMATION_REFRESH_ATTEMPTS;
                    var action = new Action(() =>
                    {
                        var info = ResourceInfo as ResourceFinderBattleInfo;
                        CampaignManagerComponent.Instance?.TryRefreshBattleAttempts(CampaignId, mBattleDefinition, info.Chapter);
                    });
                    var spend = new SpendConfirmationPopupController(mBattleDefinition.SkipTimerCost, StoreCurrency.HardCurrency, promptStr);
                    spend.OnConfirm += action;
                    spend.PushQueued();
                }
            }

            /// <summary>
            /// Opens the campaign map at this battle's chapter, focused on its template, and logs a
            /// find-resource tracking event.
            /// </summary>
            void OnBattleButtonTapped(object sender, EventArgs touchEvent)
            {
                var info = ResourceInfo as ResourceFinderBattleInfo;
                var campaignMap = new GSCampaignMap(SourceCampaign, info.Chapter, mTemplateName);
                GameStateManager.Instance.GoToState(campaignMap);
                TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_MAP, ItemId);
            }

            /// <summary>
            /// Runs an instant sim of this battle. With too little of the campaign's energy it
            /// offers an energy purchase. Otherwise it loads the battle as the current campaign
            /// battle, gives the rewards and, when that succeeds, spends energy, records a
            /// three-star completion and shows the shared rewards popup. Tracking, the server
            /// report, the play-count refresh and the achievement updates below the success block
            /// run after any reward attempt, whether it succeeded or not.
            /// </summary>
            void OnSimButtonTapped(object sender, EventArgs touchEvent)
            {
                var info = ResourceInfo as ResourceFinderBattleInfo;
                PlayerProfile profile = PlayerProfile.Instance;

                // The energy check compares LootCost, which is the sim cost, against the
                // campaign's energy item.
                long ownedEnergy = profile.InventoryData.ItemCount(SourceCampaign.EnergyUsed);
                if (LootCost > ownedEnergy)
                {
                    var insufficientEnergy = new InsufficientEnergyPopupController(SourceCampaign.EnergyUsed);
                    insufficientEnergy.OnBuy += () => EnergyUtils.TryPurchaseCampaignEnergy(SourceCampaign, TRACKING_SCREEN.TRACKING_SCREEN_NOT_ENOUGH_RESOURCES);
                    insufficientEnergy.OnCancel += () => TrackingEventHelper.CreateEnergyRefreshedEvent(TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY, SourceCampaign.EnergyUsed, false);
                    insufficientEnergy.PushQueued();
                }
                else
                {
                    var battlesData = ActionPhaseDataManager.Instance;
                    if (battlesData == null)
                    {
                        LogUtils.Error("Unable to sim battle. The ActionPhaseDataManager is null.");
                        return;
                    }
                    battlesData.SetCurrentCampaignBattle(mTemplateName, info.Chapter, SourceCampaign);
                    // The card's battle definition and rewards are replaced with the data
                    // manager's current battle, so the rewards given and reported below come from
                    // that instance.
                    mBattleDefinition = battlesData.CurrentBattle;
                    mBattleRewards = mBattleDefinition.GetRewards();

                    var rewards = mBattleRewards.GetRewards();
                    // Energy is spent and the completion recorded only when the rewards were
                    // actually given.
                    if (RewardUtils.TryGiveResourceFinderRewards(SourceCampaign, Location, ItemId, LootCost, rewards, TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_CAMPAIGN_QUEST_COMPLETED))
                    {
                        profile.SpendEnergy(battlesData.CurrentCampaign.EnergyUsed, LootCost);
                        // A sim always records three stars for the battle.
                        profile.CampaignProfileData.CompleteBattle(SourceCampaign, info.Chapter, mTemplateName, 3);

                        mRewardsPopup.ClearRewards();
                        foreach (var reward in rewards)
                        {
                            mRewardsPopup.AddRewardToList(reward.Key, (int)reward.ActualAmount, reward.FirstTimeReward);
                        }

                        mRewardsPopup.SetBattleInfo(SourceCampaign, mBattleData, mBattleDefinition);
                        mRewardsPopup.PushQueued(new PopupPushParams(false) { AnimatePopUp = false });
                    }
                    var campaignData = PlayerProfile.Instance.CampaignProfileData;
                    var chapterData = campaignData?.GetChapterCompletionData(SourceCampaign.CampaignId, info.Chapter);
                    // Defaults to 1 when no completion record exists. Otherwise it is the stored
                    // daily completion count, read after CompleteBattle has run in the success
                    // case.
                    int dailyCompletions = 1;
                    if (chapterData != null)
                    {
                        CampaignNodeData battleCompletionData = chapterData.CompletedBattleData.ContainsKey(mTemplateName) ? chapterData.CompletedBattleData[mTemplateName] : null;
                        if (battleCompletionData != null)
                        {
                            dailyCompletions = battleCompletionData.DailyCompletions;
                        }
                    }
                    int node = 0;
                    // Drops the last three characters of the template name and parses the
                    // character that then ends it as the node number. For a name ending in "4abc"
                    // the node is 4. If that character is not a digit, TryParse leaves node at 0.
                    // The name needs at least three characters for Remove to succeed.
                    var bt = mTemplateName.Remove(mTemplateName.Length - 3); //remove suffix
                    Int32.TryParse(bt.Last().ToString(), out node);

                    // A template name containing "_H_" is reported to tracking as the hard
                    // variant.
                    TrackingEventHelper.CreateMatchSimmed(SourceCampaign, info.Chapter, node, dailyCompletions, mTemplateName.Contains("_H_"));
                    TorNetServerManager.Instance?.SendLootBattle(SourceCampaign, mTemplateName, info.Chapter, LootCost, rewards);
                    RefreshPlays?.Invoke();
                    AchievementManager.Instance.UpdateAchievements(ActivitySubType.AutoLootBattle, 1, null, true);
                    // Quest achievements count only for regular campaigns, with an extra count for
                    // hard nodes. Challenge campaigns update the challenge achievement instead,
                    // and other event types update neither.
                    if (SourceCampaign.EventType == ActionPhaseModeComponent.CampaignEventType.None)
                    {
                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteQuest, 1, new List<string>() { SourceCampaign.CampaignId }, true);
                        if (mBattleDefinition.NodeType == CampaignCapKeys.NodeCapType.Hard)
                        {
                            AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteHardNode, 1, new List<string>() { SourceCampaign.CampaignId }, true);
                        }
                    }
                    else if (SourceCampaign.EventType == ActionPhaseModeComponent.CampaignEventType.Challenge)
                    {
                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteChallenge, 1, new List<string>() { SourceCampaign.CampaignId }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Card pointing to a to-do list entry (achievements, dailies or calendar) that rewards the
        /// item. It needs no Init, so SetupFilterList always caches it.
        /// </summary>
        public class ResourceAchievementCard : ResourceCardBase
        {
            public ResourceAchievementCard(string itemId, ResourceFinderInfoBase data, GameObject tempObject) : base(itemId, ResourceLocationType.Achievement, data, tempObject)
            {
            }

            ActivitiesMenuController.Screen AchievementType { get; set; }

            public override void OnCreate(MovieClip flashItem)
            {
                base.OnCreate(flashItem);
                var clip = flashItem as SwfResourceSourceCard;
                clip.TitleTF.SetText(ENTRY.TITLE_TO_DOS);
            }

            protected override void GoToCardFrame(SwfResourceSourceCard clip)
            {
                clip.GotoAndStop("achievements");
            }

            /// <summary>
            /// Fills the to-do card from the entry's category. The category chooses the button
            /// label, the name inserted into the info text and the type icon path, for example
            /// Dailies gives "Menus/images/finder/icon_daily.png". Any other category leaves the
            /// label unchanged and the name empty, and produces "icon_.png".
            /// </summary>
            protected override void SetCardData(SwfResourceSourceCard clip)
            {
                var info = ResourceInfo as ResourceFinderAchievementInfo;

                CollectibleClipUtils.SwapCollectibleClip(clip.ToDoCardModule.ItemImage, ItemId);

                var goBtnType = string.Empty;
                var typePath = "Menus/images/finder/icon_";
                switch (info.Category)
                {
                    case ActivitiesMenuController.Screen.Achievements:
                        clip.AchievementButton.LabelTF.SetText(ENTRY.BUTTON_GO_TO_ACHIEVEMENTS);
                        goBtnType = ENTRY.ACHIEVEMENTS_TITLE;
                        typePath += "achievement";
                        break;
                    case ActivitiesMenuController.Screen.Dailies:
                        clip.AchievementButton.LabelTF.SetText(ENTRY.BUTTON_GO_TO_DAILIES);
                        goBtnType = ENTRY.DAILIES_TITLE;
                        typePath += "daily";
                        break;
                    case ActivitiesMenuController.Screen.Calendar:
                        clip.AchievementButton.LabelTF.SetText(ENTRY.BUTTON_GO_TO_CALENDAR);
                        goBtnType = ENTRY.CALENDAR_TITLE;
                        typePath += "dailycalendar";
                        break;
                }
                typePath += ".png";
                clip.ToDoCardModule.TypeIcon.SwapImage(typePath, UIUtils.MovieClipScaleMode.ConstrainAll);
                clip.ToDoCardModule.InfoTF.SetText(ENTRY.FINISH_TO_EARN_REWARD, goBtnType);

                // The category is stored on the button so the tap handler can read it back from
                // the sender, instead of holding per-clip state.
                clip.AchievementButton.Data = info.Category;
                clip.AchievementButton.ButtonTap -= AchievementButton_ButtonTap;
                clip.AchievementButton.ButtonTap += AchievementButton_ButtonTap;
            }

            /// <summary>
            /// Switches to the activities state and, if the switch returns the state, opens the
            /// screen stored on the tapped button and logs tracking. Nothing happens when the state
            /// manager is missing.
            /// </summary>
            private void AchievementButton_ButtonTap(object sender, EventArgs e)
            {
                SwfButtonSimple button = (SwfButtonSimple)sender;
                var achievementType = (ActivitiesMenuController.Screen)button.Data;

                var gsm = GameStateManager.Instance;
                if (gsm != null)
                {
                    var gotoState = gsm.GoToState(new GSActivities());
                    if (gotoState != null)
                    {
                        gotoState.ActivitiesMenu.GoToScreen(achievementType);
                        TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_QUEST, ItemId);
                    }
                }
            }
        }

        /// <summary>
        /// Card for a store offer. Bundle offers use the "shop_bundle" frame with a buy button and
        /// an optional tag. Other stores use "shop_feature", which shows price, availability and a
        /// buy button, or a join-guild prompt when the offer is in the guild store and the player
        /// has no guild.
        /// </summary>
        public class ResourceStoreCard : ResourceCardBase
        {
            bool bIsBundle;

            public ResourceStoreCard(string itemId, ResourceFinderInfoBase data, GameObject tempObject) : base(itemId, ResourceLocationType.Store, data, tempObject)
            {
                var info = ResourceInfo as ResourceFinderStoreInfo;
                // Fixed at construction from the store type. It selects the frame, the title
                // colour, the branch in SetCardData and whether OnUpdate writes the refresh timer.
                bIsBundle = info.Store == StoreType.Bundles;
            }

            public override void OnCreate(MovieClip flashItem)
            {
                base.OnCreate(flashItem);
                var clip = flashItem as SwfResourceSourceCard;
                clip.TitleTF.SetText(ENTRY.STORE_TITLE);
            }

            protected override void GoToCardFrame(SwfResourceSourceCard clip)
            {
                var info = ResourceInfo as ResourceFinderStoreInfo;
                clip.GotoAndStop(bIsBundle ? "shop_bundle" : "shop_feature");
            }

            /// <summary>
            /// Fills the store card: subtitle with the item title, then either the bundle module or
            /// the feature module. Both share the go-to-store button at the end, which carries the
            /// store type in its Data.
            /// </summary>
            protected override void SetCardData(SwfResourceSourceCard clip)
            {
                var db = GameDatabase.Instance;
                var info = ResourceInfo as ResourceFinderStoreInfo;
                var titleTF = clip.Subtitle.TitleTF;
                var infoTF = clip.Subtitle.InfoTF;
                titleTF.SetText(db.GetItemTitle(ItemId));
                titleTF.TextColor = (uint)(bIsBundle ? 0xc8c8e1 : 0xf0c350);
                infoTF.SetText(string.Empty);
                ResizeSubtitleBacker(clip);
                // Image path of the price currency, embedded as an inline img tag in the cost text
                // fields below.
                var image_tag = GameDatabase.Instance.TryGetCurrencyItem(info.Currency.ToString()).GetFullImagePathWithStroke();

                if (bIsBundle)
                {
                    clip.ShopGoButton.Visible = true;
                    clip.BundleCardModule.SetIcon.SwapImage(db.GetItemImage(info.Item.StoreId), UIUtils.MovieClipScaleMode.ConstrainAll);

                    // A free bundle shows the free label instead of buy. The cost field still
                    // shows the currency and the 0.
                    if (info.Cost == 0)
                    {
                        clip.BundleCardModule.Button.LabelTF.SetText(GACHA.BUTTON_FREE);
                    }
                    else
                    {
                        clip.BundleCardModule.Button.LabelTF.SetText(ENTRY.BUTTON_BUY);
                    }

                    // The free bundle has a profile time checker, and while that checker runs, the
                    // buy button is disabled.
                    if (info.Item.StoreId == "BlindBagRewards_Free")
                    {
                        var freeStoreTimeCheckerButton = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(info.Item.StoreId);
                        if (freeStoreTimeCheckerButton.IsRunning())
                        {
                            clip.BundleCardModule.Button.Disabled = true;
                        }
                    }

                    clip.BundleCardModule.Button.CostTF.Text =
                        $"<img style=\"vertical-align:top;\" src=\"{image_tag}\" width=\"45\", height=\"53\"> {info.Cost}";

                    clip.BundleCardModule.Button.ButtonTap += (sender, e) => { OnAttemptOfflinePurchase(info); };

                    // Only two bundle store ids get a tag. Any other bundle calls CreateBundleTag
                    // with an empty type, which just removes any earlier tag.
                    if (info.Item.StoreId == "BlindBagRewards_Builders")
                    {
                        CreateBundleTag(clip, "Builder");
                    }
                    else if (info.Item.StoreId == "BlindBagRewards_Explorers")
                    {
                        CreateBundleTag(clip, "Explorer");
                    }
                    else
                    {
                        CreateBundleTag(clip, string.Empty);
                    }
                }
                else
                {
                    CollectibleClipUtils.SwapCollectibleClipWithAmount(clip.StoreCardModule.SetIcon, ItemId, $"{info.Amount}x");
                    // Centres the set icon horizontally on the module backer.
                    clip.StoreCardModule.SetIcon.X = clip.StoreCardModule.Backer.X + (clip.StoreCardModule.Backer.Width / 2) - (clip.StoreCardModule.SetIcon.Width / 2); // Center
                    clip.RefreshTF.VAlign = TextFormatVAlign.Bottom;
                    clip.Cost.TF.AntiSpillType = AntiSpillType.Normal;
                    clip.Cost.TF.Text = $"<img style=\"vertical-align:top;\" src=\"{image_tag}\" width=\"25\", height=\"29\"> {info.Cost}";
                    // Fits the cost backer to the rendered text plus 4, then right-aligns it with
                    // the text field, offset by 2.
                    clip.Cost.Backer.ResizeWidth(clip.Cost.TF.RawTextField.TextWidth + 4);
                    clip.Cost.Backer.X = clip.Cost.TF.X + clip.Cost.TF.Width - clip.Cost.Backer.Width + 2;
                    // Guild store offers need guild membership, so a player with no guild data
                    // sees a join-guild button instead of the price and buy button.
                    if (info.Store == StoreType.Guild && TorNetServerManager.Instance.MyGuildData == null)
                    {
                        clip.ShopGoButton.Visible = false;
                        clip.JoinGuildButton.Visible = true;
                        clip.Cost.Visible = false;
                        clip.RefreshTF.SetText(ENTRY.SHOP_JOIN_GUILD);
                        clip.StoreCardModule.Button.Visible = false;
                        clip.StoreCardModule.CostTF.Text = $"<img style=\"vertical-align:top;\" src=\"{image_tag}\" width=\"45\", height=\"53\"> {info.Cost}";
                        clip.JoinGuildButton.LabelTF.SetText(ENTRY.BUTTON_JOIN_GUILD);
                        clip.JoinGuildButton.ButtonTap -= OnGuildButtonTapped;
                        clip.JoinGuildButton.ButtonTap += OnGuildButtonTapped;
                    }
                    else
                    {
                        clip.ShopGoButton.Visible = true;
                        clip.JoinGuildButton.Visible = false;
                        clip.Cost.Visible = true;
                        clip.StoreCardModule.CostTF.Text = string.Empty;
                        clip.StoreCardModule.AvailabilityTF.Visible = true;
                        clip.StoreCardModule.AvailabilityTF.MouseEnabled = clip.StoreCardModule.AvailabilityTF.MouseChildren = false;
                        clip.StoreCardModule.AvailabilityTF.AntiSpillType = AntiSpillType.Normal;
                        // Empty text when the offer is available. Otherwise a notice is shown, and
                        // the buy button below is hidden.
                        clip.StoreCardModule.AvailabilityTF.SetText(info.IsAvailable ? string.Empty : "<font color='#ffffff'>Not available right now.</font> Check back after shop refreshes.");
                        // The backer grows with the availability text but never drops below 95.
                        // For example, text 40 high gives 95, and text 120 high gives 140.
                        clip.StoreCardModule.Backer.ResizeHeight(Math.Max(clip.StoreCardModule.AvailabilityTF.RawTextField.TextHeight + 20, 95));
                        clip.StoreCardModule.Divider.Y = clip.StoreCardModule.Backer.Y + clip.StoreCardModule.Backer.Height - clip.StoreCardModule.Divider.Height;
                        // The icon is centred vertically on the backer only when the availability
                        // text is taller than 95. Otherwise it sits at Y 0.
                        clip.StoreCardModule.SetIcon.Y = clip.StoreCardModule.AvailabilityTF.RawTextField.TextHeight > 95 ? clip.StoreCardModule.Backer.Y +
                            (clip.StoreCardModule.Backer.Height / 2) - (clip.StoreCardModule.SetIcon.Height / 2) : 0; // Center
                        clip.StoreCardModule.Button.Visible = info.IsAvailable;
                        clip.StoreCardModule.Button.LabelTF.SetText(ENTRY.BUTTON_BUY);
                        clip.StoreCardModule.Button.CostTF.Text =
                            $"<img style=\"vertical-align:top;\" src=\"{image_tag}\" width=\"45\", height=\"53\"> {info.Cost}";
                        clip.StoreCardModule.Button.ButtonTap += (sender, e) => { OnAttemptOfflinePurchase(info); };
                    }
                }
                clip.ShopGoButton.LabelTF.SetText(ENTRY.BUTTON_GO_TO_STORE);
                clip.ShopGoButton.Data = info.Store;
                clip.ShopGoButton.ButtonTap -= OnShopButtonTapped;
                clip.ShopGoButton.ButtonTap += OnShopButtonTapped;
            }

            /// <summary>
            /// Entry point for the buy buttons. Gacha offers first show the odds popup, whose
            /// confirm or info path leads to the purchase. All other stores go through
            /// TryOfflineItemPurchaseOrContents.
            /// </summary>
            private void OnAttemptOfflinePurchase(ResourceFinderStoreInfo info)
            {
                if (info.Store == StoreType.Gacha)
                {
                    var gacha = new GachaOddsPopupController(info.Cost, info.Item.StoreId, GameDatabase.Instance?.GetItemTitle(info.Item.StoreId));
                    gacha.OnConfirm += () => TryPurchaseOfflineItem(info);
                    gacha.OnInfo += () => StoreManagerComponent.ShowGachaOddsInfo(info.Cost, info.Item.StoreId, () => TryPurchaseOfflineItem(info));
                    gacha.PushQueued();
                }
                else
                {
                    TryOfflineItemPurchaseOrContents(info);
                }
            }

            /// <summary>
            /// Asks for spend confirmation only for a priced offer outside the tutorial store. Free
            /// or tutorial offers are purchased straight away.
            /// </summary>
            private void TryOfflineItemPurchaseOrContents(ResourceFinderStoreInfo info)
            {
                string title = GameApplication.Instance.World.GetLocalization().FormatString(
                    ENTRY.SPEND_CONFIRMATION_PURCHASE_ITEM,
                    GameDatabase.Instance?.GetItemTitle(info.Item.StoreId));
                if (info.Cost > 0 && info.Store != StoreType.Tutorial)
                {
                    var cp = new SpendConfirmationPopupController(info.Cost, info.Currency, title);
                    cp.OnConfirm += () => TryPurchaseOfflineItem(info);
                    cp.PushQueued();
                }
                else
                {
                    TryPurchaseOfflineItem(info);
                }
            }

            /// <summary>
            /// Awaits the store manager's purchase and then handles the response. Being async void,
            /// it returns to the caller at the await, and OnPurchaseTaskCompleted runs only after
            /// the purchase task completes. The assert above logs a missing item, and the if skips
            /// the purchase in that case.
            /// </summary>
            private async void TryPurchaseOfflineItem(ResourceFinderStoreInfo info)
            {
                LogUtils.Assert(info.Item != null);
                if (info.Item != null)
                {
                    GVSPurchaseItemResponse res = await StoreManagerComponent.Instance.TryPurchaseOfflineItem(info.Store, info.Slot, info.Item);
                    OnPurchaseTaskCompleted(info, res);
                }
            }

            /// <summary>
            /// On success it plays a purchase sound and then plays the gacha sequence for gacha
            /// boxes or shows a rewards popup of the awarded items. On failure only the
            /// not-enough-currency response is handled, by showing the shortfall.
            /// </summary>
            private void OnPurchaseTaskCompleted(ResourceFinderStoreInfo info, GVSPurchaseItemResponse response)
            {
                if (response.IsSuccess)
                {
                    var profile = PlayerProfile.Instance;
                    if (profile != null)
                    {
                        if (info.Item.StoreId == "BlindBagRewards_Free")
                        {
                            GameSoundManager.Instance.PlaySound("play_menu_gacha_purchase");
                        }
                        else
                        {
                            GameSoundManager.Instance.PlaySound("play_menu_shop_purchase_igc");
                        }

                        bool isGacha = GameDatabase.Instance.GachaBoxes.ContainsKey(info.Item.StoreId);
                        if (isGacha)
                        {
                            // Each awarded key/value pair becomes a GachaReward in the order the
                            // response lists them.
                            GameStateManager.Instance?.GoToState(new GSGachaSequence(info.Item.StoreId, response.ItemsAwarded.Select(v => new GachaReward(v.Key, v.Value)).ToList()));
                        }
                        else
                        {
                            string itemName = info.Item.StoreId;
                            var popup = new APRewardsPopupController();
                            foreach (var i in response.ItemsAwarded)
                            {
                                popup.AddRewardToList(i.Key, i.Value);
                            }
                            popup.PushQueued(new PopupPushParams(false) { AnimatePopUp = false });
                            // The exit handler is added after the popup is queued. It pops the
                            // popup only when it is topmost.
                            popup.OnExitRequested += () => { popup.PopIfTopmost(true); };
                        }
                    }
                }
                else
                {
                    var code = response.ResponseCode;
                    switch (code)
                    {
                        case TorNetServerManager.ResponseCodes
                            .GameVerificationSystemFailedItemPurchaseNotEnoughCurrency:
                            ShowNECPopup(info.Currency, info.Cost, PlayerProfile.Instance?.InventoryData.ItemCount(info.Currency.ToString()) ?? 0);
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes the refresh timer text for non-bundle offers, except guild store offers when
            /// the player has a guild. The line is blanked whenever GetCategoryTimer returns an
            /// empty string.
            /// </summary>
            public override void OnUpdate(MovieClip flashItem)
            {
                var clip = flashItem as SwfResourceSourceCard;
                var info = ResourceInfo as ResourceFinderStoreInfo;
                bool bIsGuild = info.Store == StoreType.Guild && TorNetServerManager.Instance.MyGuildData != null;

                if (!bIsBundle && !bIsGuild)
                {
                    string timerText = GetCategoryTimer(info.Store);
                    if (string.IsNullOrEmpty(timerText))
                    {
                        clip.RefreshTF.SetText(string.Empty);
                    }
                    else
                    {
                        clip.RefreshTF.SetText(ENTRY.SHOP_REFRESHES_IN, timerText);
                    }
                }
            }

            /// <summary>
            /// Plays the no-money sound and opens the not-enough popup for the difference. For
            /// example, cost 500 with 120 owned asks for 380.
            /// </summary>
            private void ShowNECPopup(StoreCurrency currency, long cost, long ownedCurrency)
            {
                GameSoundManager.Instance.PlaySound("play_menu_shop_nomoney");
                long amountNeeded = cost - ownedCurrency;
                var nec = new NotEnoughResourcesPopupController(currency.ToString(), amountNeeded);
                nec.PushQueued();
            }

            /// <summary>
            /// Removes any existing child named "Tag" before adding a new one, so repeated
            /// SetCardData calls never stack tags. The new tag is scaled to 0.8, centred
            /// horizontally on the backer and placed 34 units above the backer's bottom edge.
            /// </summary>
            private void CreateBundleTag(SwfResourceSourceCard clip, string tagType)
            {
                clip.BundleCardModule.RemoveChild(clip.BundleCardModule.GetChildByName("Tag"));

                if (string.IsNullOrEmpty(tagType))
                    return;

                List<string> toTag = new List<string>() { tagType };

                TagUtils.TagData ourNewTag = TagUtils.TryGetTagDataById(tagType);

                TagClip tagClip = TagUtils.CreateTag(ourNewTag);
                tagClip.Name = "Tag";
                tagClip.ScaleX = tagClip.ScaleY = .8f;
                tagClip.X = clip.BundleCardModule.Backer.X + (clip.BundleCardModule.Backer.Width / 2) -
                            (tagClip.Width / 2);
                tagClip.Y = clip.BundleCardModule.Backer.Y + clip.BundleCardModule.Backer.Height - 34;

                clip.BundleCardModule.AddChild(tagClip);
            }

            public string GetCategoryTimer(StoreType category)
            {
                string returnStr = string.Empty;
                return returnStr;
            }

            /// <summary>
            /// Moves to the store state first and then, if the button's Data is a StoreType, opens
            /// that category on the new store state.
            /// </summary>
            private void OnShopButtonTapped(object sender, EventArgs touchEvent)
            {
                var button = sender as SwfButtonSimple;
                var shop = new GSStore();
                GameStateManager.Instance.GoToState(shop);
                TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_SHOP, ItemId);
                if (button.Data.GetType() == typeof(StoreType))
                {
                    shop.GotoCategory((StoreType)button.Data);
                }
            }

            private void OnGuildButtonTapped(object sender, EventArgs touchEvent)
            {
                GameStateManager.Instance.GoToState(new GSGuild());
                TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_GUILD, ItemId);
            }
        }

        /// <summary>
        /// Card for a set whose neighbourhood can supply the item. The set counts as unlocked once
        /// the player's rank for it is above 0. Unlocked sets offer an explore button; locked ones
        /// show shard progress towards the first rank.
        /// </summary>
        public class ResourceSetCard : ResourceCardBase
        {
            string SetId { get; set; }
            int SetRank { get; set; }

            bool bIsSetUnlocked => SetRank > 0;

            public ResourceSetCard(string itemId, ResourceFinderInfoBase data, GameObject tempObject) : base(itemId, ResourceLocationType.Neighbourhood, data, tempObject)
            {
                var setData = ResourceInfo as ResourceFinderNeighbourhoodInfo;
                SetId = setData.SetId;
                LegoSetData set = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(SetId);
                // A set missing from the player's profile is treated as rank 0, that is, locked.
                SetRank = (set != null ? set.Rank : 0);
            }

            public override void OnCreate(MovieClip flashItem)
            {
                base.OnCreate(flashItem);
            }

            protected override void GoToCardFrame(SwfResourceSourceCard clip)
            {
                clip.GotoAndStop(bIsSetUnlocked ? "set" : "set_locked");
            }

            /// <summary>
            /// Sets the card title from the set's theme and the subtitle from the set name. It
            /// wires the go-to-set button for both states, then fills either the explore module or
            /// the locked module.
            /// </summary>
            protected override void SetCardData(SwfResourceSourceCard clip)
            {
                var info = ResourceInfo as ResourceFinderNeighbourhoodInfo;
                var set = GameDatabase.Instance.TryGetSetItem(SetId);
                var theme = set.Theme;

                clip.TitleTF.SetText(ENTRY.THEME_NEIGHBOURHOOD, ThemeIDExtensions.GetLoc(theme));

                var titleTF = clip.Subtitle.TitleTF;
                var infoTF = clip.Subtitle.InfoTF;
                titleTF.SetText(set.SetNameLoc);
                titleTF.TextColor = 0xf0c350;
                infoTF.SetText(string.Empty);
                ResizeSubtitleBacker(clip);

                clip.SetGoButton.LabelTF.SetText(ENTRY.BUTTON_GO_TO_SET);
                clip.SetGoButton.ButtonTap -= OnSetButtonTapped;
                clip.SetGoButton.ButtonTap += OnSetButtonTapped;

                if (bIsSetUnlocked)
                {
                    clip.SetCardModule.SetIcon.SwapImage(set.GetFullIconImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
                    var image_tag = GameDatabase.Instance.TryGetCurrencyItem("BrickSeparator")?.GetFullImagePathWithStroke();

                    // Explore cost shown on the button, next to the separator currency icon.
                    int fee = 1;
                    clip.SetCardModule.AvailabilityTF.Visible = false;
                    // The theme is stored on the button and read back by OnExploreButtonTapped.
                    clip.SetCardModule.Button.Data = theme;
                    clip.SetCardModule.Button.LabelTF.SetText(ENTRY.BUTTON_EXPLORE);
                    clip.SetCardModule.Button.CostTF.Text =
                        string.Format("<img style=\"vertical-align:top;\" src=\"{0}\" width=\"45\", height=\"53\">{1}", image_tag, fee);
                    clip.SetCardModule.Button.ButtonTap -= OnExploreButtonTapped;
                    clip.SetCardModule.Button.ButtonTap += OnExploreButtonTapped;
                }
                else
                {
                    clip.SetCardLockedModule.SetIcon.SwapImage(set.GetFullIconImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
                    clip.SetCardLockedModule.BuildInfoTF.SetText(ENTRY.BUILD_SETS_TO_UNLOCK_EXPLORATION);
                    // Passes rank 0, so progress is measured against the shard requirement for
                    // rank 1.
                    SetShardProgress(SetId, 0, clip.SetCardLockedModule.ShardBar);
                }
            }

            /// <summary>
            /// Looks up the shard count needed for rank + 1 and shows owned against required. If
            /// the table has no entry for that rank, TryGetValue leaves required at 0.
            /// </summary>
            private void SetShardProgress(string storeId, int rank, ShardInfoLong shardBar)
            {
                var profile = PlayerProfile.Instance;
                var db = GameDatabase.Instance;

                long amount = profile.InventoryData.ItemCount(storeId);
                db.SetShardTable.TryGetValue(rank + 1, out long required);

                MinifigUIUtils.SetShardProgress(amount, required, shardBar.Bar,
                    shardBar.ShardsText.ShardsTF, shardBar.Bar.Complete, shardBar.Bar.fillbar);
            }

            private void OnSetButtonTapped(object sender, EventArgs touchEvent)
            {
                GameStateManager.Instance.GoToState(new GSSetDetailsMode(SetId, false));
                TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_SET_DETAILS, ItemId);
            }

            private void OnExploreButtonTapped(object sender, EventArgs touchEvent)
            {
                var button = (SwfButtonSimple)sender;

                var theme = (ThemeID)button.Data;
                GameStateManager.Instance.GoToState(new GSSetDioramaMode(theme));
                TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_NEIGHBOURHOODS, ItemId);
            }
        }

        /// <summary>
        /// Battle card for a challenge campaign. It reuses the battle card's Init and buttons but
        /// swaps the source campaign and frames. When locked, it shows either the tier needed or
        /// when the challenge is open.
        /// </summary>
        public class ResourceChallengeCard : ResourceBattleCard
        {
            public ResourceChallengeCard(string itemId, ResourceFinderInfoBase data, GameObject tempObject, APRewardsPopupController rewardPopup) : base(itemId, data, tempObject, rewardPopup)
            {
                // The base constructor has already set Location to Campaign and searched the
                // regular campaigns. Both are overwritten here, and Init then runs against the
                // challenge list's campaign.
                Location = ResourceLocationType.Challenge;
                SourceCampaign = CampaignManagerComponent.Instance.Challenges.Find(c => c.CampaignId == CampaignId);
            }

            public override void OnCreate(MovieClip flashItem)
            {
                base.OnCreate(flashItem);
            }

            /// <summary>
            /// Unlocked challenges show rewards and either the timer text or the free battle/sim
            /// buttons. Locked challenges show the campaign image, a preview button and the reward
            /// item, with text that depends on whether the challenge campaign itself is unlocked.
            /// </summary>
            protected override void SetCardData(SwfResourceSourceCard clip)
            {
                var info = ResourceInfo as ResourceFinderBattleInfo;

                var titleTF = clip.Subtitle.TitleTF;
                var infoTF = clip.Subtitle.InfoTF;
                titleTF.TextColor = 0xc8c8e1;
                titleTF.SetText(BattleName);
                infoTF.AntiSpillType = AntiSpillType.Normal;

                if (bIsBattleUnlocked)
                {
                    SetRewardsList(clip);

                    if (!bIsBattleAvailable)
                    {
                        clip.ChallengeTimerInfo.PlayableInTF.SetText(CAMPAIGNS.BATTLE_PLAYABLE_IN);
                    }
                    else
                    {
                        // Points RefreshPlays at the challenge frame's free buttons instead of the
                        // campaign buttons.
                        RefreshPlays = () => SetRemainingPlays(clip.Remaining, clip.FreeBattleButton, clip.FreeSimButton);
                        RefreshPlays();
                        clip.FreeBattleButton.LabelTF.SetText(ENTRY.BUTTON_BATTLE);
                        clip.FreeSimButton.LabelTF.SetText(ENTRY.BUTTON_SIM);
                    }

                    infoTF.TextColor = 0xc8c8e1;
                }
                else
                {
                    clip.ChallengeCardModule.CampaignImage.SwapImage(SourceCampaign.MenuImage, UIUtils.MovieClipScaleMode.ConstrainAll);
                    clip.ChallengeGoButton.LabelTF.SetText(ENTRY.BUTTON_PREVIEW);
                    clip.ChallengeGoButton.ButtonTap += OnChallengeButtonTapped;
                    CollectibleClipUtils.SwapCollectibleClip(clip.RewardInfo.ItemImage, ItemId);

                    var collectibleClip = clip.RewardInfo.ItemImage.GetChildByName<CollectibleClip>("Collectible");

                    if (CampaignManagerComponent.Instance.IsCampaignUnlocked(SourceCampaign))
                    {
                        // Required tier is the previous battle. For example, Battle 3 needs tier
                        // 2, shown as "3". Battle 0 in chapter 2, with 5 battles in chapter 1,
                        // gives tier 4, shown as "5". Battle 0 in chapter 0 stays at -1 and is
                        // shown as "0".
                        int tier = (info.Battle - 1);
                        if (tier < 0 && info.Chapter > 0)
                        {
                            tier = SourceCampaign.Chapters[info.Chapter - 1].BattleDefTemplates.Count - 1;
                        }
                        clip.RewardInfo.TierInfoTF.VAlign = TextFormatVAlign.Center;
                        clip.RewardInfo.TierInfoTF.SetText(CAMPAIGNS.UNLOCK_TIERS_FOR_REWARD);
                        // Places the reward image just above the text block: the text field's
                        // bottom minus the rendered text height, minus the image backer height,
                        // plus 10.
                        clip.RewardInfo.ItemImage.Y = (clip.RewardInfo.TierInfoTF.Y + clip.RewardInfo.TierInfoTF.Height) - clip.RewardInfo.TierInfoTF.RawTextField.TextHeight - collectibleClip.Backer.Height + 10;
                        clip.RewardInfo.InfoTF.SetText("");
                        infoTF.SetText(CAMPAIGNS.TIER_REQUIRED, tier + 1);

                        clip.RewardInfo.NodeIcon.Visible = true;
                        clip.ChallengeCardModule.CampaignImage.Alpha = 0.5f;
                    }
                    else
                    {
                        clip.RewardInfo.TierInfoTF.SetText("");
                        // The open period text is wrapped in a font tag coloured #f0c350. The cast
                        // yields null if the source campaign is not a Challenge, leaving that part
                        // blank.
                        clip.RewardInfo.InfoTF.SetText(CAMPAIGNS.CHALLENGE_OPEN, "<font color='#" + 0xF0C350.ToString("x") + "'>" + (SourceCampaign as Challenge)?.GetTextForDaysRunning() + "</font>");
                        clip.RewardInfo.InfoTF.VAlign = TextFormatVAlign.Bottom;
                        clip.RewardInfo.ItemImage.Y = (clip.RewardInfo.InfoTF.Y + clip.RewardInfo.InfoTF.Height) - clip.RewardInfo.InfoTF.RawTextField.TextHeight - collectibleClip.Backer.Height + 10;
                        infoTF.SetText(ENTRY.NOT_ACTIVE);

                        clip.RewardInfo.NodeIcon.Visible = false;
                        clip.ChallengeCardModule.CampaignImage.Alpha = 1;
                    }
                    infoTF.TextColor = 0xff4e00;
                }
                ResizeSubtitleBacker(clip);
            }

            protected override void GoToCardFrame(SwfResourceSourceCard clip)
            {
                if (bIsBattleUnlocked)
                {
                    clip.GotoAndStop(bIsBattleAvailable ? "challenges" : "challenge_timer");
                }
                else
                {
                    clip.GotoAndStop("challenge_locked");
                }
            }

            /// <summary>
            /// For unlocked challenges, it refreshes the closing timer on every update. A card on
            /// the timer frame is switched to the available frame and redrawn, as in the base
            /// class.
            /// </summary>
            public override void OnUpdate(MovieClip flashItem)
            {
                if (bIsBattleUnlocked)
                {
                    var clip = flashItem as SwfResourceSourceCard;
                    clip.Subtitle.InfoTF.SetText(ENTRY.TIMER_CLOSES_IN, "<font color=\"#FFCD03\">" + GetTimeRemainingInChallenge() + "</font>");

                    if (clip.CurrentLabel == "challenge_timer")
                    {
                        bIsBattleAvailable = bIsBattleUnlocked;
                        GoToCardFrame(clip);
                        SetCardData(clip);
                    }
                }
            }

            /// <summary>
            /// Uses the profile's "DailyLogin" time checker and formats its remaining time against
            /// server time.
            /// </summary>
            private string GetTimeRemainingInChallenge()
            {
                var challengeTimer = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("DailyLogin");

                return TimeSpanExtensions.ToHumanReadableString(challengeTimer.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()), true);
            }

            public override bool Init()
            {
                return base.Init();
            }

            private void OnChallengeButtonTapped(object sender, EventArgs touchEvent)
            {
                GameStateManager.Instance.GoToState(new GSCampaignMap(SourceCampaign));
                TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_CHALLENGE_SELECT, ItemId);
            }
        }

        /// <summary>
        /// Battle card for an event campaign. Its event data is resolved in Init, and the frame and
        /// texts follow the event's started and ended flags instead of the battle's unlock state.
        /// </summary>
        public class ResourceEventCard : ResourceBattleCard
        {
            public EventCampaignData CampaignEvent { get; private set; }

            /// <summary>
            /// Raised when the expired-event popup closes. SetupFilterList connects it to
            /// RefreshFilterItems.
            /// </summary>
            public Action OnForceRefresh;

            public ResourceEventCard(string itemId, ResourceFinderInfoBase data, GameObject tempObject, APRewardsPopupController rewardPopup) : base(itemId, data, tempObject, rewardPopup)
            {
                Location = ResourceLocationType.Event;
            }

            public override void OnCreate(MovieClip flashItem)
            {
                base.OnCreate(flashItem);
            }

            /// <summary>
            /// Shows one of three states: ended (red text, dimmed image, instructions and no button
            /// handler), started (go-to-event button) or upcoming (preview button). It clears the
            /// button's listeners first so repeated calls attach only one handler.
            /// </summary>
            protected override void SetCardData(SwfResourceSourceCard clip)
            {
                var info = ResourceInfo as ResourceFinderBattleInfo;

                bool bIsEventStarted = CampaignEvent.EventTimeInfo.EventStarted;
                bool bIsEventEnded = CampaignEvent.EventTimeInfo.EventEnded;

                var titleTF = clip.Subtitle.TitleTF;
                var infoTF = clip.Subtitle.InfoTF;

                // Title colour depends on the campaign's event type: 0x14002D for the Event type
                // and white for all others.
                titleTF.TextColor = SourceCampaign.EventType == ActionPhaseModeComponent.CampaignEventType.Event ? (uint)0x14002D : 0xffffff;
                titleTF.SetText((SourceCampaign as Event)?.EventTypeLoc ?? string.Empty);
                infoTF.AntiSpillType = AntiSpillType.Normal;
                clip.ChallengeCardModule.CampaignImage.SwapImage(SourceCampaign.MenuImage, UIUtils.MovieClipScaleMode.ConstrainAll);
                CollectibleClipUtils.SwapCollectibleClip(clip.RewardInfo.ItemImage, ItemId);

                var collectibleClip = clip.RewardInfo.ItemImage.GetChildByName<CollectibleClip>("Collectible");
                clip.RewardInfo.NodeIcon.Visible = false;
                clip.RewardInfo.TierInfoTF.SetText(string.Empty);

                clip.EventButton.ClearListeners();

                if (bIsEventEnded)
                {
                    infoTF.TextColor = 0xff4e00;
                    clip.RewardInfo.InfoTF.TextColor = 0xff4e00;
                    clip.RewardInfo.InfoTF.SetText(CAMPAIGNS.INACTIVE_EVENT_REWARD_INFO);
                    infoTF.SetText(CAMPAIGNS.INACTIVE_EVENT);
                    clip.ChallengeCardModule.CampaignImage.Alpha = 0.5f;
                    clip.EventInfo.InfoTF.VAlign = TextFormatVAlign.Center; clip.EventInfo.InfoTF.SetText(CAMPAIGNS.INACTIVE_EVENT_REWARD_INSTRUCTION);
                }
                else if (bIsEventStarted)
                {
                    infoTF.TextColor = 0xc8c8e1;
                    clip.RewardInfo.InfoTF.TextColor = 0xc8c8e1;
                    clip.RewardInfo.InfoTF.SetText(CAMPAIGNS.ACTIVE_EVENT_REWARD_INFO);
                    clip.ChallengeCardModule.CampaignImage.Alpha = 1;
                    clip.EventButton.LabelTF.SetText(CAMPAIGNS.BUTTON_GO_TO_EVENT);
                    clip.EventButton.ButtonTap += OnEventButtonTapped;
                }
                else
                {
                    infoTF.TextColor = 0xffffff;
                    clip.RewardInfo.InfoTF.TextColor = 0xc8c8e1;
                    clip.RewardInfo.InfoTF.SetText(CAMPAIGNS.UPCOMING_EVENT_REWARD_INFO);

                    infoTF.SetText(CAMPAIGNS.UPCOMING_EVENT);
                    clip.ChallengeCardModule.CampaignImage.Alpha = 1;
                    clip.EventButton.LabelTF.SetText(CAMPAIGNS.BUTTON_PREVIEW_EVENT);
                    clip.EventButton.ButtonTap += OnEventButtonTapped;
                }

                clip.RewardInfo.InfoTF.VAlign = TextFormatVAlign.Bottom;
                clip.RewardInfo.ItemImage.Y = (clip.RewardInfo.InfoTF.Y + clip.RewardInfo.InfoTF.Height) - clip.RewardInfo.InfoTF.RawTextField.TextHeight - collectibleClip.Backer.Height + 10;

                // The event type's name is used as the frame label for the subtitle background, so
                // a frame with that label and its matching backer child need to exist.
                ResizeSubtitleBacker(clip, SourceCampaign.EventType.ToString());
            }

            protected override void GoToCardFrame(SwfResourceSourceCard clip)
            {
                clip.GotoAndStop(!CampaignEvent.EventTimeInfo.EventEnded ? "events" : "event_locked");
            }

            /// <summary>
            /// Refreshes the "ends in" countdown only while the event is running and has an end
            /// timer. The colour is formatted as uppercase hex, so it appears as #F0C350.
            /// </summary>
            public override void OnUpdate(MovieClip flashItem)
            {
                if (!CampaignEvent.EventTimeInfo.EventEnded && CampaignEvent.EventTimeInfo.EventStarted &&
                    CampaignEvent.EventTimeInfo.EndTimer != null)
                {
                    var clip = flashItem as SwfResourceSourceCard;

                    clip.Subtitle.InfoTF.SetText(ENTRY.TIMER_ENDS_IN, $"<font color='#{0xF0C350:X}'>" +
                                                                      TimeSpanExtensions.ToHumanReadableString(CampaignEvent.EventTimeInfo.EndTimer.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()), true) +
                                                                      "</font>");
                }
            }

            /// <summary>
            /// Rejects the card when no event campaign matches the id or the event is locked.
            /// Otherwise it stores the event and points SourceCampaign at it before the base Init
            /// reads it.
            /// </summary>
            public override bool Init()
            {
                var eventCampaign = CampaignManagerComponent.Instance.GetEventCampaignByCampaignId(CampaignId, false);

                if (eventCampaign == null || eventCampaign.EventLocked)
                    return false;

                CampaignEvent = eventCampaign;
                SourceCampaign = CampaignEvent.Campaign;

                return base.Init();
            }

            /// <summary>
            /// For an event that ended after the card was drawn, it shows an expired popup whose
            /// close triggers OnForceRefresh. Otherwise it opens the event's campaign map.
            /// </summary>
            private void OnEventButtonTapped(object sender, EventArgs touchEvent)
            {
                if (CampaignEvent.EventTimeInfo.EventEnded)
                {
                    var lockedPopupController = new LockedPopupController();
                    lockedPopupController.PushOnTop();
                    lockedPopupController.SetButtonText(ENTRY.BUTTON_OK);
                    lockedPopupController.SetTitle(CAMPAIGNS.EVENT_EXPIRED_TITLE);
                    lockedPopupController.SetDescription(CAMPAIGNS.EVENT_EXPIRED_INFO);
                    lockedPopupController.OnClose += OnForceRefresh;
                }
                else
                {
                    var gameStateManager = GameStateManager.Instance;
                    // When a campaign map is already on the state stack, the stack is first
                    // unwound to the town square, with the event selection pushed as a suspended
                    // state, before the new map is entered.
                    if (gameStateManager.HasState<GSCampaignMap>())
                    {
                        //PopUntilState<GSCampaignMap> screws up sim mode as well as puts campaign map on the pop up stack desyncing it from the game state stack, so we avoid that.
                        gameStateManager.PopUntilState<GSTownSquare>();
                        gameStateManager.PushSuspendedState(new List<GameState> { new GSEventSelection() });
                    }
                    gameStateManager.GoToState(new GSCampaignMap(SourceCampaign));
                    TrackingEventHelper.CreateFindResourceEvent(Location, TRACKING_SCREEN.TRACKING_SCREEN_EVENT_SELECTION, ItemId);
                }
            }
        }

        /// <summary>
        /// Per-tick hook, called from outside this file, that forwards OnUpdate to every filtered
        /// card with a clip. Cards whose index has no clip from GetItemAtDataIndex are skipped. It
        /// does nothing while the view is not on stage.
        /// </summary>
        public void UpdateTimers()
        {
            if (mView?.Stage == null) return;

            for (int i = 0; i < FilteredResourceCards.Count; i++)
            {
                MovieClip itemClip = mView.SourceList.GetItemAtDataIndex(i);
                if (itemClip != null)
                {
                    FilteredResourceCards[i].OnUpdate(itemClip);
                }
            }
        }

        /// <summary>
        /// Builds the filter icon path from the location id. For example, Store with highlight
        /// gives "Menus/images/finder/filter_icon_shop_selected.png".
        /// </summary>
        public static string GetFilterCategoryIcon(ResourceLocationType location, bool highlight = false)
        {
            string icon = "Menus/images/finder/filter_icon_";
            icon += GetCategoryIconId(location);
            if (highlight)
            {
                icon += "_selected";
            }
            icon += ".png";
            return icon;
        }

        /// <summary>
        /// Builds the card title icon path. For example, Challenge gives
        /// "Menus/images/finder/title_icon_challenges.png".
        /// </summary>
        public static string GetTitleCategoryIcon(ResourceLocationType location)
        {
            string icon = "Menus/images/finder/title_icon_";
            icon += GetCategoryIconId(location);
            icon += ".png";
            return icon;
        }

        /// <summary>
        /// Maps each location type to the suffix used in the image file names. Unmapped types log
        /// an error and return an empty suffix, which produces paths such as "filter_icon_.png".
        /// </summary>
        public static string GetCategoryIconId(ResourceLocationType location)
        {
            switch (location)
            {
                case ResourceLocationType.Campaign:
                    return "campaign";
                case ResourceLocationType.Event:
                    return "events";
                case ResourceLocationType.Store:
                    return "shop";
                case ResourceLocationType.Achievement:
                    return "todo";
                case ResourceLocationType.Challenge:
                    return "challenges";
                case ResourceLocationType.Guild:
                    return "guild_raids";
                case ResourceLocationType.Neighbourhood:
                    return "neighborhoods";
                default:
                    LogUtils.Error("Error: Can't find icon for ResourceLocationType " + location.ToString());
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes the "you own" line in the title. Minifig shards show a progress bar towards the
        /// manager's shard requirement. Other items show the owned count, or "owned / required"
        /// when a required amount above 0 is set. Both are placed 8 units after the rendered label
        /// text.
        /// </summary>
        private void UpdateAmountOwned()
        {
            var profile = PlayerProfile.Instance;
            var gameDatabase = GameDatabase.Instance;

            string amtOwned = ENTRY.YOU_OWN;
            long resource = profile.InventoryData.ItemCount(mItemId);
            float Margin = 8f;

            var MinifigShardInfo = mView.TitleContainer.ShardProgress;
            var OwnedCount = mView.TitleContainer.OwnedCount;

            mView.TitleContainer.AmountOwnedTF.SetText(amtOwned);

            if (gameDatabase.TryGetCategoryType(mItemId) == InventoryItemType.MinifigShard)
            {
                MinifigShardInfo.Visible = true;
                OwnedCount.Visible = false;

                mRequiredAmount = MinifigManagerComponent.Instance.GetShardRequirement(mItemId);
                MinifigShardInfo.X = mView.TitleContainer.AmountOwnedTF.X + mView.TitleContainer.AmountOwnedTF.RawTextField.TextWidth + Margin;
                MinifigUIUtils.SetShardProgress(resource, mRequiredAmount, MinifigShardInfo.Bar, MinifigShardInfo.ShardsText.ShardsTF, MinifigShardInfo.Bar.Complete, MinifigShardInfo.Bar.fillbar);
            }
            else
            {
                MinifigShardInfo.Visible = false;
                OwnedCount.Visible = true;
                OwnedCount.X = mView.TitleContainer.AmountOwnedTF.X + mView.TitleContainer.AmountOwnedTF.RawTextField.TextWidth + Margin;
                // Example: 12 owned of 20 required shows frame 0, white text at full alpha and
                // "12" in #F0C350. With 25 owned it shows frame 1, dark text at 0.5 alpha and "25"
                // in #14002D. X6 pads the colour to six hex digits.
                if (mRequiredAmount > 0)
                {
                    bool HasAmount = resource >= mRequiredAmount;
                    OwnedCount.GotoAndStop(HasAmount ? 1 : 0);
                    OwnedCount.TF.TextColor = (uint)(HasAmount ? 0x14002d : 0xffffff);
                    OwnedCount.TF.Alpha = HasAmount ? 0.5f : 1f;
                    OwnedCount.TF.SetText($"<font color='#{(uint)(HasAmount ? 0x14002d : 0xF0C350):X6}'>{resource}</font> / {mRequiredAmount}");
                }
                else
                {
                    OwnedCount.TF.SetText($"{resource}");
                }
            }

        }

        /// <summary>
        /// Lays out the view and then fills it. The view is anchored to the screen and centred
        /// vertically below the freemium bar, and the item name is resolved by inventory type. Only
        /// when a name is found does it check campaign unlocks, fill the title and build the filter
        /// and source lists.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            var gameDatabase = GameDatabase.Instance;
            mView = view as SwfResourceFinderMenuView;
            var screenSize = GameApplication.Instance.World.GetScreenSize();

            mView.AnchorBounds = new Rectangle(0, 0, screenSize.X, screenSize.Y);
            mView.Anchor(HorizontalAnchor.Middle, 0);

            var insets = LayoutUtils.GetInsets();
            LayoutUtils.LegoAnchor(mView.TitleContainer, HorizontalAnchor.Left, insets.Left + insets.Right, false);

            float heightLocalBounds = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarController.Instance.ViewDimensions.Height;
            // Splits the free height below the bar equally above and below the view. For example,
            // 1000 free and a view 800 high gives a margin of 100, so the view's top sits at the
            // bar height plus 100.
            float Margin = (heightLocalBounds - mView.Height) / 2f;

            mView.Anchor(VerticalAnchor.Top, Margin + FreemiumBarController.Instance.ViewDimensions.Height);
            mView.Pop += OnViewDestroyed;
            string itemName = String.Empty;

            InventoryItemType type = gameDatabase.TryGetCategoryType(mItemId);

            switch (type)
            {
                case InventoryItemType.Minifig:
					var minifig = gameDatabase.TryGetMinifigItem(mItemId);
                    itemName = minifig?.MinifigNameLoc;
                    break;
                case InventoryItemType.Gear:
                    var gear = gameDatabase.TryGetGearItem(mItemId);
                    itemName = gear?.LocSingular;
                    break;
                case InventoryItemType.MinifigAbilityItem:
                    var minifigAbility = gameDatabase.TryGetMinifigAbilityItem(mItemId);
                    itemName = minifigAbility?.LocSingular;
                    break;
                case InventoryItemType.LegoSet:
                    var setItem = gameDatabase.TryGetSetItem(mItemId);
                    itemName = setItem?.LocSingular;
                    break;
                default:
                    itemName = gameDatabase.GetItemTitle(mItemId);
                    break;
            }

            if (!string.IsNullOrEmpty(itemName))
            {
                // Campaign unlock requirements are checked before SetupFilterList builds the
                // cards.
                PlayerProfile.Instance.CampaignProfileData.CheckAllCampaignUnlockRequirements();

                UpdateAmountOwned();

                mView.TitleContainer.ItemNameTF.SetText(itemName);

                CollectibleClipUtils.SwapCollectibleClip(mView.TitleContainer.ItemImage, mItemId);
                SetupFilterList();
                SetupSourceList();
            }
        }

        /// <summary>
        /// Runs once when the view pops and detaches itself from the view's Pop event.
        /// </summary>
        private void OnViewDestroyed(object sender, System.EventArgs args)
        {
            mView.Pop -= OnViewDestroyed;
            DeInitList();
        }

        protected void DeInitList()
        {
        }

        /// <summary>
        /// Builds one filter entry and a card list per location type that has sources and whose
        /// feature the player has unlocked and built. A filter is added even when all its cards
        /// fail Init, except the Store filter, which is added only if at least one store card
        /// remains after guild offers are skipped. It then lays out the filter bar and hides it.
        /// </summary>
        private void SetupFilterList()
        {
            FilterList = new List<ResourceFinderFilterEntry>();
            FilteredResourceCards = new List<ResourceCardBase>();
            var profile = PlayerProfile.Instance;
            if (profile == null) return;

            if (TargetRewardInfo != null)
            {
                CachedResourceCards = new Dictionary<ResourceLocationType, List<ResourceCardBase>>();

                if (TargetRewardInfo.CampaignInfo.Count > 0)
                {
                    FilterList.Add(new ResourceFinderFilterEntry(ResourceLocationType.Campaign));
                    CachedResourceCards[ResourceLocationType.Campaign] = new List<ResourceCardBase>();

                    foreach (var campaign in TargetRewardInfo.CampaignInfo)
                    {
                        var battleCard = new ResourceBattleCard(mItemId, campaign, ResourceDB.Container, mRewardsPop);
                        if (battleCard.Init())
                        {
                            CachedResourceCards[ResourceLocationType.Campaign].Add(battleCard);
                            FilteredResourceCards.Add(battleCard);
                        }
                    }
                }
                if (TargetRewardInfo.EventInfo.Count > 0 && profile.HasUnlockedEvents() && profile.HasBuiltTownSquareFeature(TownSquareObjectType.Events))
                {
                    FilterList.Add(new ResourceFinderFilterEntry(ResourceLocationType.Event));
                    CachedResourceCards[ResourceLocationType.Event] = new List<ResourceCardBase>();

                    // Only the first event source gets a card.
                    var eventCard = new ResourceEventCard(mItemId, TargetRewardInfo.EventInfo[0], ResourceDB.Container, mRewardsPop); // There should only ever be one Event
                    if (eventCard.Init())
                    {
                        CachedResourceCards[ResourceLocationType.Event].Add(eventCard);
                        eventCard.OnForceRefresh += RefreshFilterItems;
                        FilteredResourceCards.Add(eventCard);
                    }
                }
                if (TargetRewardInfo.AchievementInfo.Count > 0)
                {
                    FilterList.Add(new ResourceFinderFilterEntry(ResourceLocationType.Achievement));
                    CachedResourceCards[ResourceLocationType.Achievement] = new List<ResourceCardBase>();

                    foreach (var todo in TargetRewardInfo.AchievementInfo)
                    {
                        var todoCard = new ResourceAchievementCard(mItemId, todo, ResourceDB.Container);
                        CachedResourceCards[ResourceLocationType.Achievement].Add(todoCard);
                        FilteredResourceCards.Add(todoCard);
                    }
                }
                if (TargetRewardInfo.ChallengeInfo.Count > 0 &&
                    profile.HasUnlockedChallenges() && profile.HasBuiltTownSquareFeature(TownSquareObjectType.Challenges))
                {
                    FilterList.Add(new ResourceFinderFilterEntry(ResourceLocationType.Challenge));
                    CachedResourceCards[ResourceLocationType.Challenge] = new List<ResourceCardBase>();

                    foreach (var challenge in TargetRewardInfo.ChallengeInfo)
                    {
                        var challengeCard = new ResourceChallengeCard(mItemId, challenge, ResourceDB.Container, mRewardsPop);
                        if (challengeCard.Init())
                        {
                            CachedResourceCards[ResourceLocationType.Challenge].Add(challengeCard);
                            FilteredResourceCards.Add(challengeCard);
                        }
                    }
                }
                if (TargetRewardInfo.NeighborhoodInfo.Count > 0 && profile.HasUnlockedSets() &&
                    profile.HasBuiltTownSquareFeature(TownSquareObjectType.Sets))
                {
                    FilterList.Add(new ResourceFinderFilterEntry(ResourceLocationType.Neighbourhood));
                    CachedResourceCards[ResourceLocationType.Neighbourhood] = new List<ResourceCardBase>();

                    foreach (var neighbourhood in TargetRewardInfo.NeighborhoodInfo)
                    {
                        var setCard = new ResourceSetCard(mItemId, neighbourhood, ResourceDB.Container);
                        CachedResourceCards[ResourceLocationType.Neighbourhood].Add(setCard);
                        FilteredResourceCards.Add(setCard);
                    }
                }
                if (TargetRewardInfo.StoreInfo.Count > 0)
                {
                    // Guild store offers are kept only when the guild feature is both built and
                    // unlocked. All other store offers are always kept.
                    bool bShowGuildShop = profile.HasBuiltTownSquareFeature(TownSquareObjectType.Guilds) && profile.HasUnlockedGuilds();
                    CachedResourceCards[ResourceLocationType.Store] = new List<ResourceCardBase>();

                    foreach (var shop in TargetRewardInfo.StoreInfo)
                    {
                        if (shop.Store == StoreType.Guild && !bShowGuildShop)
                        {
                            continue; // Skip it
                        }

                        var storeCard = new ResourceStoreCard(mItemId, shop, ResourceDB.Container);
                        CachedResourceCards[ResourceLocationType.Store].Add(storeCard);
                        FilteredResourceCards.Add(storeCard);
                    }
                    if (CachedResourceCards[ResourceLocationType.Store].Count > 0)
                    {
                        FilterList.Add(new ResourceFinderFilterEntry(ResourceLocationType.Store));
                    }
                }
            }

            mView.FilterContainer.FilterTitleTB.SetText(ENTRY.FILTER_BY_LOCATION);
            HorizontalLayout layout = new HorizontalLayout
            {
                HAnchor = HorizontalAnchor.Center,
                HSpacing = 15f,
                VSpacing = 5f
            };
            LayoutUtils.LegoAnchor(mView.FilterContainer, HorizontalAnchor.Center, 10, true);

            mView.FilterContainer.FilterList.Init(typeof(SwfFilterListCheckBox), layout);
            mView.FilterContainer.FilterList.HAlignmentType = ListItemHAlignment.Center;
            mView.FilterContainer.FilterList.OnItemSet += OnFilterItemSet;
            mView.FilterContainer.FilterList.OnItemTapped += OnFilterItemTapped;
            mView.FilterContainer.FilterList.DataLength = FilterList.Count;

            const float contentPadding = 40f;
            // Fits the filter backer to the checkboxes. For example, 3 checkboxes 100 wide each
            // give 300 + 2 × 15 + 40 = 370. A throwaway checkbox is created only to read its
            // width.
            mView.FilterContainer.Backer.ResizeWidth(FilterList.Count * new SwfFilterListCheckBox().Width + (FilterList.Count - 1) * layout.HSpacing + contentPadding);
            // Right-aligns the backer with the filter list plus half the padding, and the refresh
            // button is placed against the backer's left edge with a 5 unit overlap.
            mView.FilterContainer.Backer.X = (mView.FilterContainer.FilterList.X + mView.FilterContainer.FilterList.Width) - mView.FilterContainer.Backer.Width + contentPadding/2;
            mView.FilterContainer.RefreshButton.X = (mView.FilterContainer.Backer.X - mView.FilterContainer.RefreshButton.Width) + 5f;
            mView.FilterContainer.RefreshButton.ButtonTap -= OnFilterRefreshButtonTapped;
            mView.FilterContainer.RefreshButton.ButtonTap += OnFilterRefreshButtonTapped;
            mView.FilterContainer.Visible = false;
        }

        /// <summary>
        /// Restores the stored checked state on each filter checkbox the list fills, and sets its
        /// on and off icons.
        /// </summary>
        private void OnFilterItemSet(MovieClip clip, int index)
        {
            var data = FilterList[index];
            var filterEntry = clip as SwfFilterListCheckBox;

            filterEntry.SetCheckState(data.Checked, false);
            filterEntry.On.Icon.SwapImage(GetFilterCategoryIcon(data.Location, true), UIUtils.MovieClipScaleMode.ConstrainAll);
            filterEntry.Off.Icon.SwapImage(GetFilterCategoryIcon(data.Location), UIUtils.MovieClipScaleMode.ConstrainAll);
            filterEntry.OnStateChanged += OnFilterStatusChanged;
        }

        /// <summary>
        /// Toggles a filter and rebuilds the card list. If the checkbox still matches the stored
        /// state, the tap has not flipped it, so it is flipped here. Either way the stored state
        /// then copies the checkbox, so one tap changes the filter exactly once.
        /// </summary>
        private void OnFilterItemTapped(MovieClip clip, int index)
        {
            var filterEntry = clip as SwfFilterListCheckBox;
            var data = FilterList[index];
            GameSoundManager.Instance.PlaySound("play_menu_minifigs_sort_filter");
            if (data.Checked == filterEntry.Checked)
            {
                filterEntry.Checked = !filterEntry.Checked;
            }

            data.Checked = filterEntry.Checked;
            RefreshFilterItems();
        }

        /// <summary>
        /// Turns every filter back on and re-adds all cached cards in filter order. Resetting the
        /// filter list's DataLength makes it redraw the checkboxes with their new state.
        /// </summary>
        private void OnFilterRefreshButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_menu_back");
            FilteredResourceCards.Clear();
            foreach (var filter in FilterList)
            {
                filter.Checked = true;
                FilteredResourceCards.AddRange(CachedResourceCards[filter.Location]);
            }

            mView.FilterContainer.FilterList.DataLength = FilterList.Count; // To refresh
            mView.SourceList.DataLength = FilteredResourceCards.Count;
        }

        private void OnFilterStatusChanged(SwfCheckBox sender, bool state)
        {
        }

        /// <summary>
        /// Rebuilds the shown cards from the checked filters in filter order, moves the source list
        /// back to its start and resets its length so every visible clip is rebuilt.
        /// </summary>
        private void RefreshFilterItems()
        {
            FilteredResourceCards.Clear();
            foreach (var filter in FilterList)
            {
                if (filter.Checked)
                {
                    FilteredResourceCards.AddRange(CachedResourceCards[filter.Location]);
                }
            }

            mView.SourceList.DisplayList(0);
            mView.SourceList.DataLength = FilteredResourceCards.Count;
        }

        /// <summary>
        /// Sets up the card list inside the safe insets. Width is the viewport minus the margin on
        /// each side, and the bottom margin equals the left one. For example, a 1200 wide viewport
        /// with a 40 margin gives a list 1120 wide.
        /// </summary>
        private void SetupSourceList()
        {
            HorizontalLayout layout = new HorizontalLayout
            {
                HAnchor = HorizontalAnchor.Left,
                HSpacing = 0f
            };

            var insets = LayoutUtils.GetInsets();
            float xMargin = insets.Left + insets.Right;

            mView.SourceList.X = xMargin;
            mView.SourceList.Width = mView.LocalViewport.Width - (xMargin * 2);
            mView.SourceList.Height = (mView.LocalViewport.Height - mView.SourceList.Y) - mView.SourceList.X;

            mView.SourceList.Init(typeof(SwfResourceSourceCard), layout);
            mView.SourceList.OnItemSet += OnSourceItemSet;
            mView.SourceList.OnItemRemoved += OnSourceItemRemoved;
            mView.SourceList.ListPadding = new ListPadding(0, 0, 40, 40);
            mView.SourceList.DataLength = FilteredResourceCards.Count;

            mView.SourceList.RemoveMask();
            // Fades 50 units at each edge, expressed as a fraction of the list width. For example,
            // a width of 1000 gives stops at 0, 0.05, 0.95 and 1.
            float emptySpace = 50 / mView.SourceList.Width;
            mView.SourceList.AddGradientMask(new[] { 0f, emptySpace, (1 - emptySpace), 1f });

            mView.EmptyInfo.TF.VAlign = TextFormatVAlign.Center;
            mView.EmptyInfo.TF.SetText(ENTRY.RESOURCE_UNAVAILABLE);
            // The empty message is shown only when no card is shown when the list is first built.
            mView.EmptyInfo.Visible = (FilteredResourceCards.Count == 0);
            mView.EmptyInfo.X = (mView.LocalViewport.Width / 2) - (mView.EmptyInfo.Width / 2);
            mView.EmptyInfo.Y = (mView.LocalViewport.Height / 2) - (mView.EmptyInfo.Height);
        }

        /// <summary>
        /// The index guard ignores requests beyond the current card list.
        /// </summary>
        private void OnSourceItemSet(MovieClip clip, int index)
        {
            if (index >= FilteredResourceCards.Count)
            {
                return;
            }
            FilteredResourceCards[index].OnCreate(clip);
        }

        /// <summary>
        /// Gives the card its OnRemove call so it can detach its handlers from the clip being
        /// removed, with the same index guard.
        /// </summary>
        private void OnSourceItemRemoved(MovieClip clip, int index)
        {
            if (index >= FilteredResourceCards.Count)
            {
                return;
            }
            FilteredResourceCards[index].OnRemove(clip);
        }

        /// <summary>
        /// Runs when the shared rewards popup asks to exit after a sim. It closes the popup if
        /// topmost, grants pending profile rewards, sets HasLooted and refreshes the owned amount
        /// shown in the title.
        /// </summary>
        private void OnBattleResultsComplete()
        {
            mRewardsPop.PopIfTopmost();

            PlayerProfile.Instance.ProfileFieldsData.GivePendingRewards();

            HasLooted = true;
            UpdateAmountOwned();
        }
    }
}
