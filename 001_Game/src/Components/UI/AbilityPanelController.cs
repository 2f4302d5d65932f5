/*
 * Shows one minifig ability in a side panel: its icon, type, status effects and a list of rank
 * tiers, plus the controls for buying the next rank. SetData stores the ability, owned rank,
 * minifig level and gear level, splits the next rank's cost into soft currency and materials, and
 * then fills the header, the effect strip and the tier list. The list asks for each row through
 * OnTierListItemSet, which reads either the contracted two-rank data or the full rank list
 * depending on the see-more checkbox; that checkbox also decides the footer buttons through
 * OnPanelStateChanged. Show and Hide slide the view in from and out past the right edge, and while
 * shown the panel refits its list height on every stage resize. Upgrade and find-material taps go
 * out through the OnAbilityUpgrade and OnFindMaterial callbacks.
 */
using System;
using System.Collections.Generic;
using Common;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.AbilityPanel;
using UserInterface;

namespace Game.Components.UI
{
    /// <summary>
    /// Type boxes PanelType.Ability and unboxes it as T, so T must be a type that this unboxing
    /// accepts.
    /// </summary>
    public class AbilityPanelController<T> : SidePanelControllerBase<T>
        where T : struct, IConvertible
    {

        /// <summary>
        /// Tags the scroll bar fade tweens so that a scroll or idle event can kill a pending fade
        /// before it starts a new one.
        /// </summary>
        private const int kScrollTag = 54345;
        public Action<MinifigAbilityItem> OnAbilityUpgrade;
        public Action<string> OnFindMaterial;
        public override T Type
        {
            get => (T)(object) MinifigDetailsMenuController.PanelType.Ability;
        }
        public MinifigAbilityItem AbilityData { get; private set; }
        public int MinifigLevel { get; private set; }
        public int GearLevel { get; private set; }
        public int AbilityRank { get; protected set; }

        private SwfAbilityPanelMenuView mView;
        protected AbilityTiersList TiersList { get => mView?.TiersList; }
        /// <summary>
        /// Material costs of the next rank: every cost entry except soft currency. Only entry 0 is
        /// shown in CostItem and used by the tap and find handlers, while HasMaterialsToUnlockNext
        /// checks all of them.
        /// </summary>
        List<KeyValuePair<string, long>> mNextTierCosts;
        /// <summary>
        /// Soft currency for the next rank; it is reset to 0 on each SetData and stays 0 when the
        /// ability has no cost entry for that rank.
        /// </summary>
        private long mNextTierCurrencyCost = 0;
        private TweenLite mAnimationTween;

        /// <summary>
        /// Holds at most two ranks, the owned one and the next one, as built in SetTiersListData;
        /// mAllTiersListData is the ability's full rank list shown when expanded.
        /// </summary>
        protected List<AbilityRank> mCurrentTiersListData;
        protected List<AbilityRank> mAllTiersListData;

        protected const string kFrameLabelContracted = "Contracted";
        protected const string kFrameLabelExpanded = "Expanded";
        protected const string kFrameLabelDescription = "Description";
        protected const string kFrameLabelEffect = "TierEffect";
        protected const string kFrameLabelNextLevel = "NextLevel";
        protected const string kFrameLabelUnlockRank = "UnlockRank";
        protected const string kFrameLabelUnlockGear = "UnlockGear";
        protected const string kFrameLabelUnlockLevel = "UnlockLevel";
        protected bool bHasEnoughShards;

        public AbilityPanelController() : base()
        {
            // The view is created here so that TiersList already exists when InitList runs below;
            // Init later adds it to the menu layer.
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfAbilityPanelMenuView>();
            mView.AbilityTypeTF.IsUpperCase = true;
            mView.FindBtn.TF.SetText(Localization.ENTRY.BUTTON_FIND_MATERIAL);
            mView.UpgradeBtn.TF.SetText(Localization.ENTRY.LEVEL_UP);
            mView.Complete.Visible = false;

            InitList();

            mView.FindBtn.ButtonTap += OnFindMaterialPressed;
            mView.UpgradeBtn.ButtonTap += OnUpgradePressed;
            mView.CloseBtn.ButtonTap += (x, y) =>
            {
                GameSoundManager.Instance.PlaySound("play_menu_close");
                this.RaiseCloseEvent();
            };
            // These containers and their children are set to ignore pointer input.
            mView.LevelUpCondition.MouseChildren = mView.LevelUpCondition.MouseEnabled = false;
            mView.AbilityTitleTF.MouseChildren = mView.AbilityTitleTF.MouseEnabled = false;
        }

        public void SetupLayout()
        {
            mView.LegoAnchor(VerticalAnchor.TOP, FreemiumBarBtm);
            mView.LegoAnchor(HorizontalAnchor.RIGHT);
            mView.LevelUpCondition.Anchor(VerticalAnchor.BOTTOM, 60);
            mView.UpgradeBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.FindBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.CostItem.Anchor(VerticalAnchor.BOTTOM, 46);
        }

        /// <summary>
        /// The background is fitted to the screen height below the freemium bar, and the list gets
        /// what is left after its own top offset and a footer. Example: screen 1000 and bar 100
        /// give 900; see-more 40, divider 4 and the 24 margin give 68; contracted with a FindBtn of
        /// 80 adds 60 for 128; a list at Y 200 then gets 900 - 328 = 572.
        /// </summary>
        private void ResizePanelToScreen(object sender = null, EventArgs e = null)
        {
            float expectedHeight = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
            mView.BG.ResizeHeight(expectedHeight);

            float scrollableFooterSize = mView.SeeMoreBtn.Height + mView.ListEndDivider.Height + 24;
            if (!mView.SeeMoreBtn.Checked)
            {
                scrollableFooterSize += mView.FindBtn.Height - 20;
            }
            float expectedListHeight = expectedHeight - (TiersList.Y + scrollableFooterSize);

            Rectangle tempOuterBounds = TiersList.OuterBounds;
            // Inner bounds are not valid before the list's first layout, so the outer bounds serve
            // as the template then.
            Rectangle tempInnerBounds = TiersList.List.InnerBounds.IsValid ? TiersList.List.InnerBounds : TiersList.OuterBounds;
            tempOuterBounds.Height = expectedListHeight;
            tempInnerBounds.Height = expectedListHeight;
            TiersList.OuterBounds = tempOuterBounds;
            TiersList.List.InnerBounds = tempInnerBounds;
            TiersList.ListPadding = new ListPadding(0, 25, 0, 0);
            Sprite mask = TiersList.GetMask();
            if (mask != null)
            {
                mask.Height = expectedListHeight;
            }
            mView.ScrollBar.BG.Height = expectedListHeight;

            // The thumb is resized for the new list height, then the divider and see-more button
            // are moved to sit right under the list.
            UpdateScrollBarHeight();

            mView.ListEndDivider.Y = TiersList.Y + TiersList.OuterBounds.Height;
            mView.SeeMoreBtn.Y = mView.ListEndDivider.Y + mView.ListEndDivider.Height;
        }

        /// <summary>
        /// Hides at once without animation, so the panel starts off screen past the right edge and
        /// takes no input until Show.
        /// </summary>
        public override void Init()
        {
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mView);
            SetupLayout();

            mView.SeeMoreBtn.OnStateChanged += ToggleTiersExpansion;

            this.Hide(false);
        }

        /// <summary>
        /// A VSpacing of -4 overlaps neighbouring rows by 4 pixels. The three handlers fill rows on
        /// demand and drive the scroll bar.
        /// </summary>
        public void InitList()
        {
            var VLayout = new VerticalLayout();
            VLayout.VSpacing = -4;
            TiersList.Init(typeof(AbilityTierListItem), VLayout);
            TiersList.OnItemSet += OnTierListItemSet;
            TiersList.OnScroll += OnTierListScroll;
            TiersList.OnIdle += OnTierListIdle;
        }

        /// <summary>
        /// This overload does nothing; the panel's data comes through the four-argument overload.
        /// </summary>
        public override void SetData(string storeId) { }

        /// <summary>
        /// rank is the number of owned ranks, with 0 meaning locked, so RankCosts[rank] is the
        /// price of the next rank. Example: with 3 cost entries, rank 2 reads RankCosts[2], while
        /// rank 3 finds none and leaves both costs empty.
        /// </summary>
        public void SetData(MinifigAbilityItem data, int rank, int mfLevel, int gearLevel)
        {
            MinifigLevel = mfLevel;
            GearLevel = gearLevel;
            AbilityRank = rank;
            AbilityData = data;

            // Every step below dereferences AbilityData, starting with RankCosts on the next
            // lines.
            LogUtils.Assert(AbilityData != null, "Bad Ability Data...");

            mNextTierCurrencyCost = 0;

            // A new list on every call keeps a previous ability's materials from carrying over.
            mNextTierCosts = new List<KeyValuePair<string, long>>();

            if (AbilityData.RankCosts.Count > rank)
            {
                AbilityCostTierRank abCost = AbilityData.RankCosts[rank];
                abCost.Cost.TryGetValue("SoftCurrency", out mNextTierCurrencyCost);
                // Soft currency is kept apart for the upgrade button text; every other non-empty
                // key counts as a material.
                abCost.Cost.ForEach(cost => {
                    if (!string.IsNullOrEmpty(cost.Key) && cost.Key != "SoftCurrency")
                    {
                        mNextTierCosts.Add(cost);
                    }
                    
                });
            }

            // Must run after the material list is built, as it reads entry 0 of it.
            SetCostData();

            string currencyIconPath = Game.GameDatabase.Instance?.TryGetCurrencyItem("SoftCurrency")?.GetFullImagePathWithStroke();
            string formattedSC = GameApplication.Instance?.World?.GetLocalization()?.FormatNumber(mNextTierCurrencyCost);
            // Builds markup with the currency icon followed by the formatted amount; a null from
            // any lookup in the chains above interpolates as empty text.
            mView.UpgradeBtn.CostTF.Text = $"<img style=\"vertical-align:top;\" src=\"{currencyIconPath}\" width=\"45\", height=\"53\"> {formattedSC}";

            const string prefix = "Menus/images/abilities/";
            string iconImagePath = $"{prefix}{data.StoreImage}_ready.png";
            string abilityBGLabel = AbilityData.Type.ToString().ToLower();
            // The background frame is the lowercase type name, with a _locked suffix at rank 0,
            // e.g. "passive" or "passive_locked" for a passive ability.
            string label = rank > 0 ? abilityBGLabel : $"{abilityBGLabel}_locked";
            
            mView.AbilityIcon.GotoAndStop(rank > 0 ? "Ready" : "Locked");
            mView.AbilityBG.GotoAndStop(label);
            mView.AbilityLock.Visible = rank <= 0;
            // Locked and ready states use different placeholders but load the same image path.
            AbilityPlaceholder ph = rank > 0 ? mView.AbilityIcon.Placeholder : mView.AbilityIcon.PlaceholderLocked;
            ph.SwapImage(iconImagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
            mView.AbilityTitleTF.SetText(AbilityData.NameLoc);
            mView.AbilityTypeTF.SetText(AbilityData.Type.GetLoc());

            // Title, type and effect strip all start 8 pixels right of the ability background.
            mView.AbilityTitleTF.X = mView.AbilityBG.X + mView.AbilityBG.Width + 8f;
            mView.AbilityTypeTF.X = mView.AbilityBG.X + mView.AbilityBG.Width + 8f;
            mView.Effects.X = mView.AbilityBG.X + mView.AbilityBG.Width + 8f;
            mView.LevelUpCondition.RequirementTypeTF.IsUpperCase = mView.LevelUpCondition.RequiresTF.IsUpperCase = true;
            // Each newly set ability opens with the checkbox unchecked, matching the contracted
            // list that SetTiersListData builds.
            mView.SeeMoreBtn.SetCheckState(false, false);

            // Order matters: the tier data sets the list length, the thumb height is measured from
            // that list, and the thumb is then put at the top.
            SetStatusEffects(data, AbilityRank);
            SetTiersListData(data, AbilityRank);
            UpdateScrollBarHeight();
            UpdateScrollBarPosition(0f);
        }

        /// <summary>
        /// The gear requirement wins over the level requirement when both apply; with neither, the
        /// frame is left as a previous call set it. The unlocks-at label and description are set in
        /// every case.
        /// </summary>
        void SetLockedAbilityData(AbilityRank ability)
        {
            bool hasLvlReq = ability.UnlockLevel > MinifigLevel;
            bool hasGearScoreReq = AbilityData.RequiredGearLevel > GearLevel;

            if (hasGearScoreReq)
            {
                mView.UnlockCondition.GotoAndStop(kFrameLabelUnlockGear);
                mView.UnlockCondition.GearTF.SetText(Localization.ENTRY.SUBTITLE_GEAR);
                mView.UnlockCondition.GearScoreTF.TextColor = MinifigUIUtils.GetGearRankColor(AbilityData.RequiredGearLevel);
                mView.UnlockCondition.GearScoreTF.SetText(AbilityData.RequiredGearLevel);
            }
            else if (hasLvlReq)
            {
                mView.UnlockCondition.GotoAndStop(kFrameLabelUnlockLevel);
                mView.UnlockCondition.LevelTF.SetText(Localization.ENTRY.LEVEL_ABBR);
                mView.UnlockCondition.LevelScoreTF.SetText(ability.UnlockLevel);
            }
            mView.UnlockCondition.UnlocksAtTF.SetText(Localization.ENTRY.TITLE_UNLOCKS_AT);
            mView.UnlockCondition.DescriptionTF.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.WordWrap;
            mView.UnlockCondition.DescriptionTF.SetText(ability.DescriptionLoc);
        }

        /// <summary>
        /// Only the first material is shown. Handlers are removed before being added so repeated
        /// SetData calls do not stack subscriptions. Example: owning 4 of 10 needed gives hasEnough
        /// false.
        /// </summary>
        void SetCostData()
        {
            GameDatabase db = GameDatabase.Instance;
            if (mNextTierCosts.Count == 0)
            {
                mView.CostItem.Visible = false;
            } else
            {
                var costPair = mNextTierCosts[0];
                int numOwnedMats = (int) PlayerProfile.Instance.InventoryData.ItemCount(costPair.Key);
                int neededMats = (int) costPair.Value;
                bool hasEnough = numOwnedMats >= neededMats;
                CollectibleClipUtils.SwapCollectibleClipWithAmount(mView.CostItem, costPair.Key, numOwnedMats, neededMats, hasEnough);
                mView.CostItem.TouchTap -= OnCostItemTapped;
                mView.CostItem.TouchHold -= OnCostItemTapped;
                mView.CostItem.TouchTap += OnCostItemTapped;
                mView.CostItem.TouchHold += OnCostItemTapped;
            }
        }

        void UpdateScrollBarPosition(float percentage)
        {
            ScrollBar scrollBar = mView.ScrollBar;
            // 0 puts the thumb's top at the track's top and 1 its bottom at the track's bottom.
            // Example: track 500, thumb 100, 0.5 puts the thumb 200 below the track's Y.
            scrollBar.Bar.Y = scrollBar.BG.Y + (scrollBar.BG.Height - scrollBar.Bar.Height) * percentage;
        }

        /// <summary>
        /// The thumb height is the smaller of two ratios: rows shown over rows in the data, and
        /// list height over content height. Example: 2 of 5 rows gives 0.4, 600 over 900 gives
        /// 0.67, so the thumb is 0.4 of the track. The bar hides when there is no data, or when all
        /// rows show and the content fits.
        /// </summary>
        void UpdateScrollBarHeight()
        {
            ScrollBar scrollBar = mView.ScrollBar;
            var tierList = mView.SeeMoreBtn.Checked ? mAllTiersListData : mCurrentTiersListData;
            if (tierList == null || tierList.Count == 0) {
                scrollBar.Visible = false;
                return;
            }
            float outerHeightPercentToTotalCount = GameMath.Clamp01((float)TiersList.GetDisplayedItems().GetCount() / (float)tierList.Count);
            float outerHeightPercentToInnerBounds = TiersList.OuterBounds.Height / TiersList.GetDisplayedItems().GetAlignmentBounds().Height;
            scrollBar.Bar.ResizeHeight(GameMath.Min(outerHeightPercentToTotalCount, outerHeightPercentToInnerBounds) * scrollBar.BG.Height);
            scrollBar.Visible = (outerHeightPercentToTotalCount != 1f && !float.IsNaN(outerHeightPercentToTotalCount)) || outerHeightPercentToInnerBounds < 1f;
        }

        /// <summary>
        /// Scrolling cancels a pending fade and shows the bar fully while it follows the scroll
        /// percent.
        /// </summary>
        void OnTierListScroll(CSScrollEventArgs obj)
        {
            TweenMax.KillAllByTag(kScrollTag);
            mView.ScrollBar.Alpha = 1;
            UpdateScrollBarPosition(obj.Percent);
        }

        /// <summary>
        /// When scrolling stops, the bar waits, then fades out; a new scroll kills this tween
        /// through the shared tag.
        /// </summary>
        void OnTierListIdle()
        {
            TweenMax.KillAllByTag(kScrollTag);
            TweenLite.To(mView.ScrollBar, 500, new TweenLiteArgs()
            {
                Delay = 500,
                Alpha = 0
            }, kScrollTag);
        }

        /// <summary>
        /// Bound to both tap and hold on the cost item; opens the description popup for the first
        /// material.
        /// </summary>
        void OnCostItemTapped(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            LogUtils.Assert(mNextTierCosts.Count > 0, "ERROR: No item cost found for ability level up");
            ItemDescriptionPopupController itemDetails = new ItemDescriptionPopupController(mNextTierCosts[0].Key);
            itemDetails.PushOnTop();
        }

        /// <summary>
        /// The upgrade itself is left to the OnAbilityUpgrade subscriber; this only forwards the
        /// ability and raises the update event.
        /// </summary>
        void OnUpgradePressed(object sender, EventArgs e)
        {
            OnAbilityUpgrade?.Invoke(AbilityData);
            this.RaiseUpdateEvent();
        }

        void OnFindMaterialPressed(object sender, EventArgs e)
        {
            // The lifted comparison is false when the list is null, so before the first SetData a
            // tap does nothing.
            if (mNextTierCosts?.Count > 0)
            {
                OnFindMaterial?.Invoke(mNextTierCosts[0].Key);
            }
        }

        /// <summary>
        /// Kills a running tween first so a slide still in progress cannot overwrite this one. The
        /// target X is the viewport width, just past the right edge. Input is turned off at once
        /// even while animating, and the callback runs at once when not animating, or when the
        /// tween completes otherwise.
        /// </summary>
        public override void Hide(bool animate, Action callback = null) {
            mAnimationTween?.Kill();

            Rectangle viewport = UIRootNode.Instance.LocalViewport;
            float offset = 0;
            
            if (FreemiumBarController.Instance != null)
            {
                offset = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                viewport.Height -= offset;
            }

            float x = viewport.Width;

            if (animate) {
                mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs(onComplete: (ITween tween, object param) => {
                    callback?.Invoke();
                }) {
                    X = x,
                    Alpha = 0
                });
            } else {
                mView.X = x;
                mView.Alpha = 0;
                callback?.Invoke();
            }
            mView.MouseEnabled = false;
            mView.MouseChildren = false;
            IsVisible = false;
            mView.Stage.StageResized -= ResizePanelToScreen;
        }

        /// <summary>
        /// The final X leaves room for the background width and the right inset. An animated show
        /// first snaps to hidden; that Hide runs its callback at once, so the slide-in tween always
        /// starts from off screen.
        /// </summary>
        public override void Show(bool animate, Action callback = null) {
            mAnimationTween?.Kill();

            Rectangle viewport = UIRootNode.Instance.LocalViewport;
            float offset = 0;
            if (FreemiumBarController.Instance != null)
            {
                offset = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                viewport.Height -= offset;
            }

            float finalX = viewport.Width - mView.BG.Width - LayoutUtils.GetInsets().Right;
            if (animate) {
                Hide(false, () => {
                    mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs(onComplete: (ITween tween, object param) => {
                        callback?.Invoke();
                    }) {
                        X = finalX,
                        Alpha = 1
                    });
                });
            } else {
                mView.X = finalX;
                mView.Alpha = 1;
                callback?.Invoke();
            }
            // These run after the Hide inside an animated show, so they undo its input, visibility
            // and resize unsubscription.
            mView.MouseEnabled = true;
            mView.MouseChildren = true;
            IsVisible = true;

            mView.Stage.StageResized += ResizePanelToScreen;
            // Fits the list right away, since the resize event only reports later changes.
            ResizePanelToScreen();
        }

        /// <summary>
        /// At rank 0 the list and footer hide and the unlock view shows Ranks[0]. Otherwise the
        /// contracted data is Ranks[rank-1] plus Ranks[rank] when it exists. Example: 5 ranks at
        /// rank 2 give Ranks[1] and Ranks[2]; rank 5 gives only Ranks[4], which counts as max
        /// level.
        /// </summary>
        protected void SetTiersListData(AbilityItem ability, int rank) {
            AbilityRank = rank;

            mView.TiersList.Visible = AbilityRank > 0;
            mView.UnlockCondition.Visible = AbilityRank == 0;

            if (AbilityRank == 0) {
                SetLockedAbilityData(ability.Ranks[AbilityRank]);
                mView.CostItem.Visible = false;
                mView.UpgradeBtn.Visible = false;
                mView.FindBtn.Visible = false;
                mView.SeeMoreBtn.Visible = false;
                mView.LevelUpCondition.Visible = false;
                mView.ListEndDivider.Visible = false;
                mView.Complete.Visible = false;
            } else {
                mAllTiersListData = ability.Ranks;
                mCurrentTiersListData = new List<AbilityRank>();

                if (AbilityRank > 0 && ability.Ranks.Count >= AbilityRank) {
                    mCurrentTiersListData.Add(ability.Ranks[AbilityRank - 1]);
                }

                if (ability.Ranks.Count > AbilityRank && ability.Ranks.Count > AbilityRank) {
                    mCurrentTiersListData.Add(ability.Ranks[AbilityRank]);
                }

                bool maxLevel = mCurrentTiersListData.Count == 1 && AbilityRank > 1;
                mView.ListEndDivider.Visible = !maxLevel;

                ContractTiersList();
            }
        }

        /// <summary>
        /// Rank 0 leaves the strip empty. Other abilities get a cooldown icon for the owned rank,
        /// clamped to the rank count, so rank 7 of 5 reads Ranks[4]. Then each distinct status
        /// effect across all ranks is added once at its first tier, unlocked when rank is above
        /// that tier index.
        /// </summary>
        void SetStatusEffects(AbilityItem ability, int rank) {
            List<StatusEffectType> boostEffectTypes = new List<StatusEffectType>();

            mView.Effects.RemoveAllChildren();

            if (rank == 0) {
                
                return;
            }

            if (AbilityData.Type != AbilityType.Passive) {
                var cooldownIcon = new CooldownIcon();
                cooldownIcon.CountTF.SetText(AbilityData.
                    Ranks[GameMath.Min(rank, AbilityData.Ranks.Count) - 1].Cooldown);

                mView.Effects.AddChild(cooldownIcon);
            }

            for (int tier = 0; tier < ability.Ranks.Count; tier++) {
                foreach (StatusEffectType statusEffectType in ability.Ranks[tier].StatusEffectTypes) {
                    if (boostEffectTypes.Contains(statusEffectType)) {
                        continue;
                    }

                    boostEffectTypes.Add(statusEffectType);

                    var statusEffectItem = new StatusEffectItem();
                    StatusEffectComponent statusEffect = null;
                    // An effect missing from the manager is asserted and not shown, but stays in
                    // boostEffectTypes, so later tiers do not retry it.
                    StatusEffectManager.Instance?.Effects.TryGetValue(statusEffectType, out statusEffect);
                    LogUtils.Assert(statusEffect != null, $"Cannot find status effect {statusEffectType} in " +
                        $"StatusEffectManager for {ability.Ability} ability.");

                    if (statusEffect != null) {
                        string iconName = statusEffect?.UISettings.IconName;
                        statusEffectItem.Icon.SwapImage(iconName, UIUtils.MovieClipScaleMode.ConstrainAll);
                        // tier is 0-based while rank is 1-based, so at rank 1 only the effects of
                        // tier 0 show as unlocked.
                        statusEffectItem.GotoAndStop(rank > tier ? "Unlocked" : "Locked");
                        // The first child goes at 0 and each next one at the strip's current
                        // width, lining them up edge to edge after the cooldown icon.
                        statusEffectItem.X = mView.Effects.NumChildren > 0 ? mView.Effects.Width : 0;

                        mView.Effects.AddChild(statusEffectItem);
                    }
                }
            }
        }

        /// <summary>
        /// Called for each row the list fills; the checkbox picks the layout, and the see-more
        /// button is shown only for an owned ability.
        /// </summary>
        protected void OnTierListItemSet(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index) {
            AbilityTierListItem tieredAbilityItem = sender as AbilityTierListItem;
            if (mView.SeeMoreBtn.Checked) {
                SetExpandedTiersList(tieredAbilityItem, index);
            } else {
                SetContractedTiersList(tieredAbilityItem, index);
            }
            mView.SeeMoreBtn.Visible = AbilityRank > 0;
        }

        /// <summary>
        /// The expanded list has one row more than the ranks: the row at index AbilityRank is the
        /// next-level header, rows before it map straight to ranks, and rows after shift by one.
        /// Example: rank 2 of 4 gives rows 0 and 1 for ranks 1 and 2, row 2 for the header, rows 3
        /// and 4 for ranks 3 and 4. The cooldown difference is the previous rank's minus this
        /// one's, e.g. 12 to 10 gives 2.
        /// </summary>
        void SetExpandedTiersList(AbilityTierListItem item, int index) {
            AbilityRank listItemData;
            int displayCount = 0;
            int currentRank = AbilityRank;

            if (index == currentRank) {
                SetNextLevelItemData(item);
            } else {
                int dataIndex = (index < currentRank) ? index : index - 1;
                int abilityIndex = dataIndex + 1;
                listItemData = mAllTiersListData[dataIndex];
                displayCount = mAllTiersListData.Count;
                int cooldownDifference = dataIndex > 0 ? AbilityData.Ranks[dataIndex - 1].Cooldown - AbilityData.Ranks[dataIndex].Cooldown : 0;
                SetTierEffectItemData(item, listItemData.DescriptionLoc, abilityIndex, cooldownDifference);
            }
        }

        /// <summary>
        /// Row 0 shows the owned rank's description, row 1 the next-level header, and row 2 the
        /// next rank with its PreviousLoc text. Example: rank 2 gives Ranks[1], the header, then
        /// Ranks[2] numbered 3 with the cooldown difference of Ranks[1] minus Ranks[2]. At max
        /// level only row 0 exists.
        /// </summary>
        void SetContractedTiersList(AbilityTierListItem item, int index) {
            AbilityRank listItemData;

            if (index == 0) {
                int abilityIndex = index + 1;
                listItemData = mCurrentTiersListData[index];
                abilityIndex = mAllTiersListData.IndexOf(listItemData) + 1;
                SetCurrentEffectItemData(item, listItemData.DescriptionLoc);
            } else if (index == 1) {
                   
                SetNextLevelItemData(item);                 
            } else {
                 int abilityIndex = index;
                 listItemData = mCurrentTiersListData[index - 1];
                 abilityIndex = mAllTiersListData.IndexOf(listItemData) + 1;
                 int cooldownDifference = abilityIndex > 1 ? AbilityData.Ranks[abilityIndex - 2].Cooldown - AbilityData.Ranks[abilityIndex - 1].Cooldown : 0;
                 SetTierEffectItemData(item, listItemData.PreviousLoc, abilityIndex, cooldownDifference);  
            }             
        }       

        void SetCurrentEffectItemData(AbilityTierListItem item, string description)
        {
            item.GotoAndStop(kFrameLabelDescription);
            item.CurrentDescriptionTF.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.WordWrap;
            item.CurrentDescriptionTF.SetText(description);
        }

        /// <summary>
        /// abilityIndex is 1-based. The cooldown-reduced text is used only for ranks above the
        /// owned one; the current tag marks the owned rank, and higher rank numbers are drawn at
        /// half alpha.
        /// </summary>
        void SetTierEffectItemData(AbilityTierListItem item, string description, int abilityIndex, int cooldownDifference)
        {
            item.GotoAndStop(kFrameLabelEffect);
            item.TierDescriptionTF.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.WordWrap;
            if (cooldownDifference > 0 && abilityIndex > AbilityRank)
            {
                item.TierDescriptionTF.SetText(Localization.ENTRY.COOLDOWN_REDUCED, description, cooldownDifference);
            }
            else
            {
                item.TierDescriptionTF.SetText(description);
            }
            item.AbilityRankTF.SetText(abilityIndex);
            item.Current.TF.SetText(Localization.ENTRY.TAG_CURRENT);
            item.Current.Visible = abilityIndex == AbilityRank;
            item.AbilityRankTF.Alpha = abilityIndex > AbilityRank ? 0.5f : 1.0f;
        }

        void SetNextLevelItemData(AbilityTierListItem item)
        {
            item.GotoAndStop(kFrameLabelNextLevel);
            item.NextLevelTF.SetText(Localization.ENTRY.NEXT_LEVEL_TITLE);
        }

        /// <summary>
        /// The panel is resized after each toggle because the footer height depends on the checkbox
        /// state.
        /// </summary>
        protected void ToggleTiersExpansion(SwfCheckBox sender, bool state) {
            if (state) {
                ExpandTiersList();
            } else {
                ContractTiersList();
            }
            ResizePanelToScreen();
        }

        /// <summary>
        /// The extra row holds the next-level header that SetExpandedTiersList places among the
        /// ranks.
        /// </summary>
        protected void ExpandTiersList() {
            OnPanelStateChanged(true);
            if (TiersList != null) {
                TiersList.DataLength = mAllTiersListData.Count + 1;
            }
            mView.SeeMoreBtn.Y = mView.ListEndDivider.Y + mView.ListEndDivider.Height;
        }
        protected void ContractTiersList() {

            OnPanelStateChanged(false);
            if (TiersList != null) {
                bool maxLevel = mCurrentTiersListData.Count == 1 && AbilityRank > 1;
                int dataLength = mCurrentTiersListData.Count;
                if (!maxLevel) dataLength++; // 'next rank' line item doesn't show at max level
                TiersList.DataLength = dataLength;

                if (mView.SeeMoreBtn != null) {
                    // place it directly underneath the last list item
                    DisplayObject lastItem = TiersList.List.GetItemByDataIndex(TiersList.DataLength - 1);
                    // The last row may not be laid out yet; the button then keeps its current
                    // position.
                    if (lastItem != null) {
                        mView.SeeMoreBtn.Y = TiersList.Y + lastItem.Y + lastItem.Height + 10;
                    }
                }
            }
        }

        /// <summary>
        /// Expanding hides every footer control. When contracted, max level shows the complete
        /// banner; otherwise the last contracted entry, the next rank, supplies the level
        /// requirement. Example: needs level 20 with a level 18 minifig shows the condition with 20
        /// and hides upgrade, find and cost. Soft currency does not gate the upgrade button, only
        /// its shine.
        /// </summary>
        protected void OnPanelStateChanged(bool isExpanded) {
            if (isExpanded) {
                mView.FindBtn.Visible = false;
                mView.UpgradeBtn.Visible = false;
                mView.LevelUpCondition.Visible = false;
                mView.CostItem.Visible = false;
                mView.Complete.Visible = false;
            } else if(mCurrentTiersListData.Count > 0) {
                bool maxLevel = mCurrentTiersListData.Count == 1 && AbilityRank > 1;

                if (maxLevel) {
                    mView.Complete.Visible = true;
                    mView.UpgradeBtn.Visible = false;
                    mView.FindBtn.Visible = false;
                    mView.LevelUpCondition.Visible = false;
                    mView.CostItem.Visible = false;
                    mView.UnlockCondition.Visible = false;

                    mView.Complete.MaxTF.SetText(Localization.ENTRY.ABILITY_MAX_LEVEL, AbilityRank);
                    mView.Complete.TitleTF.SetText(Localization.ENTRY.MAX_LEVEL_OBTAINED);
                } else {
                    var tier = mCurrentTiersListData[mCurrentTiersListData.Count - 1];
                    bool hasLevelReq = tier.UnlockLevel > MinifigLevel;
                    bool needsMaterials = !HasMaterialsToUnlockNext();
                    bool needsSoftCurrency = !HasSoftCurrencyToUnlockNext();
                    mView.Complete.Visible = false;
                    mView.UpgradeBtn.Visible = !hasLevelReq && !needsMaterials;
                    // Find also requires the player level gate stored under the "Brick Finder"
                    // key.
                    mView.FindBtn.Visible = !hasLevelReq && needsMaterials && PlayerProfile.Instance.PlayerLevel >= GameDatabase.Instance.LevelGatedContent["Brick Finder"];
                    mView.LevelUpCondition.Visible = AbilityRank > 0 && hasLevelReq; // don't show if ability tier is locked
                    mView.CostItem.Visible = !hasLevelReq && mNextTierCosts.Count > 0;
                    mView.LevelUpCondition.RequiresTF.Text = Localization.ENTRY.TITLE_UPGRADE_REQUIRES;
                    if (mView.UpgradeBtn.Visible && !needsSoftCurrency)
                    {
                        mView.UpgradeBtn.PlayShineAnimation(180);
                    }

                    if (hasLevelReq) {
                        mView.LevelUpCondition.RequirementTypeTF.Text = Localization.ENTRY.MINIFIG_LEVEL_TITLE;
                        mView.LevelUpCondition.Level.RequirementTF.Text = $"{ tier.UnlockLevel }";
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first shortfall; with no material costs it returns true.
        /// </summary>
        bool HasMaterialsToUnlockNext()
        {
            foreach (KeyValuePair<string, long> cost in mNextTierCosts)
            {
                    long numOwnedMats = PlayerProfile.Instance.InventoryData.ItemCount(cost.Key);
                    long neededMats = cost.Value;
                    bool hasEnoughShards = numOwnedMats >= neededMats;
                    if (!hasEnoughShards)
                    {
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Compares the owned amount against the cost SetData read; with a cost of 0, any
        /// non-negative amount passes.
        /// </summary>
        bool HasSoftCurrencyToUnlockNext()
        {
            long numOwned = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            bool hasEnoughShards = numOwned >= mNextTierCurrencyCost;
            return hasEnoughShards;
        }

        /// <summary>
        /// Kills the tween so its callback cannot fire on a removed view, then drops the resize
        /// handler and takes the view off the menu layer.
        /// </summary>
        public override void OnDestroy()
        {
            mAnimationTween?.Kill();
            mView.Stage.StageResized -= ResizePanelToScreen;
            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mView);
        }
    }
}
