/*
 * Builds and drives the battle side panel on the over-HUD layer: its header labels, its three
 * scrolling lists of enemies or eligible minifigs, restriction requirements and rewards, and its
 * battle, auto and refresh-attempts buttons. SetData takes a campaign and battle, builds the enemy
 * and reward lists, picks regular or event mode, and ends in UpdateDailyCompletions, which then
 * calls UpdateButtonStates. OnUpdate is expected to be called every frame to run event and
 * daily-login countdowns and to refresh attempts when a timer state changes. Button taps only play
 * a sound and raise OnBattle, OnAuto or OnRefreshAttempts for the owner to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Game.Components.Notifications;
using Game.Components.UI;
using Game.Components.UI.Data;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.LevelSelector;
using UserInterface;

namespace Game.Components.UI
{
	class SidePanelController
	{
		/// <summary>
		/// Raised after the confirm sound when a button is tapped; the controller does no battle,
		/// auto or refresh work itself.
		/// </summary>
		public event Action OnBattle;
		public event Action OnAuto;
		public event Action OnRefreshAttempts;
		
		/// <summary>
		/// Tween tags, one per list's scroll bar, so that killing one bar's fade tween leaves the
		/// other bars' tweens running.
		/// </summary>
		private const int kMFTag = 12345;
		private const int kRewardTag = 67890;
		private const int kRequirementsTag = 73653;
		
		/// <summary>
		/// Tag for the slide-in tween, so that Show can cancel a slide that is still running.
		/// </summary>
		private const int kPanelSlideInTag = 54356;

		private SidePanel mSidePanel;

		private Campaign mCurrentCampaign;
		private EventCampaignData mEventCampaign;
		/// <summary>
		/// True unless SetData finds battle restrictions on a Challenge or Event campaign; it picks
		/// both the item source and the layout of the first list.
		/// </summary>
		private bool bIsRegularCampaign = true;
		private BattleData mCurrentBattleData;
		private ChapterCompletionData mChapterData;

		private List<MinifigUIData> mEnemies;
		private List<RewardInfo> mRewards;

		private List<EligibilityItemUIData> mEligibleTeam;
		private List<RestrictionItemData> mRequirementsData;

		/// <summary>
		/// Set by SetEventRestrictionsLock; while true, the daily counter and all three action
		/// buttons are hidden.
		/// </summary>
		private bool bIsRestrictionLocked = false;

		/// <summary>
		/// Filled by UpdateDailyCompletions; zero means no attempts are left, and a negative value
		/// hides the counter but still counts as having attempts.
		/// </summary>
		private int mRemainingNodeAttempts;
		/// <summary>
		/// Defaults to true when there is no event, so OnUpdate only triggers its one-time refresh
		/// for an event that began while the panel was open.
		/// </summary>
		private bool bHasEventStarted = false;

		/// <summary>
		/// Original bounds of the description field, captured once in the constructor; SetData
		/// resets the field from these each time so that shifts for the win-condition icon never
		/// accumulate.
		/// </summary>
		private Rectangle rect;

		public SidePanelController()
		{
			GameDatabase db = GameDatabase.Instance;

			mSidePanel = new SidePanel();

			mSidePanel.BG.Border = new SwfNineSlice.BorderParams()
			{
				Bottom = .3f,
				Top = .68f,
				Left = .48f,
				Right = .48f,
			};

			mSidePanel.LegoAnchor(HorizontalAnchor.Right);
			mSidePanel.Anchor(VerticalAnchor.Top, 100);

			UIRootNode.Instance.AddToLayer(UILayer.OverHud, mSidePanel);

			// Set text fields.
			mSidePanel.Lock.TF.VAlign = TextFormatVAlign.Center;
			// Each header's backer is resized whenever its text changes; the handler is attached
			// before the first SetText, so a change raised by that call also resizes the backer.
			mSidePanel.HeaderBattleInfo.TF.TextChanged += (sender, args) => EnemiesTF_TextChanged(sender, args, mSidePanel.HeaderBattleInfo.BackerNS);
			mSidePanel.HeaderBattleInfo.TF.SetText(Localization.ENTRY.TITLE_POSSIBLE_ENEMIES);

			mSidePanel.HeaderRewards.TF.TextChanged += (sender, args) => EnemiesTF_TextChanged(sender, args, mSidePanel.HeaderRewards.BackerNS);
			mSidePanel.HeaderRewards.TF.SetText(Localization.ENTRY.TITLE_POSSIBLE_REWARDS);

			mSidePanel.HeaderEvents.Radio.Required.On.TF.SetText(Localization.CAMPAIGNS.REQUIRED_TITLE);
			mSidePanel.HeaderEvents.Radio.Required.Off.TF.SetText(Localization.CAMPAIGNS.REQUIRED_TITLE);
			mSidePanel.HeaderEvents.Radio.Eligible.On.TF.SetText(Localization.CAMPAIGNS.ELIGIBLE_TITLE);
			mSidePanel.HeaderEvents.Radio.Eligible.Off.TF.SetText(Localization.CAMPAIGNS.ELIGIBLE_TITLE);

			mSidePanel.Requirements.RecommendedTitleTF.IsUpperCase = true;
			mSidePanel.Requirements.LevelTitleTF.IsUpperCase = true;
			mSidePanel.Requirements.GearTitleTF.IsUpperCase = true;

			mSidePanel.Requirements.RecommendedTitleTF.SetText(Localization.CAMPAIGNS.RECOMMENDED_TITLE);
			mSidePanel.Requirements.LevelTitleTF.SetText(Localization.ENTRY.LEVEL_TITLE);
			mSidePanel.Requirements.GearTitleTF.SetText(Localization.ENTRY.SUBTITLE_GEAR);

			mSidePanel.HeaderEvents.Radio.OnSelectedButtonChanged += OnRadioTapped;

			mSidePanel.Auto.AutoBtn.ButtonTap += OnAutoButtonTapped;
			mSidePanel.BattleBtn.ButtonTap += OnBattleButtonTapped;
			mSidePanel.Replay.SkipReplayBtn.ButtonTap += OnRefreshAttemptsTapped;

			// Keeps the auto-button timeline from looping, so the perfected-battle animation
			// started in SetData plays only once.
			mSidePanel.Auto.LoopTimeline = false;

			// Scroll bars start transparent and only fade in while their list is scrolled.
			mSidePanel.MinifigScrollBar.Alpha = 0;
			mSidePanel.RewardsScrollBar.Alpha = 0;
			mSidePanel.RequirementsScrollBar.Alpha = 0;

			// Taken before any SetData call changes the field's position or size.
			rect = new Rectangle(mSidePanel.DescriptionTF.X, mSidePanel.DescriptionTF.Y, mSidePanel.DescriptionTF.Width, mSidePanel.DescriptionTF.Height);

			// Inventory changes and daily-completion changes both refresh the buttons; Destroy
			// removes both handlers.
			PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;
			PlayerProfile.Instance.CampaignProfileData.OnDailyCompletionsModified += UpdateDailyCompletions;

			InitMinifigList(mSidePanel.MinifigList);
			InitRequirementsList(mSidePanel.Requirements.List);
			InitRewardsList(mSidePanel.RewardsList);
		}

		public void Hide()
		{
			mSidePanel.Visible = false;
		}

		/// <summary>
		/// The panel is placed with its left edge half a background width inside the viewport's
		/// right edge, then tweened left until the whole background is in view. With a viewport
		/// width of 1000, a background width of 400 and no inset, it starts at 800 and ends at 600.
		/// When instant is true, the duration is 0.
		/// </summary>
		public void Show(bool instant = false)
		{
			mSidePanel.Visible = true;
			
			TweenMax.KillAllByTag(kPanelSlideInTag);

			Rectangle mapBounds = UIRootNode.Instance.LocalViewport;
			float X = mapBounds.Width - mSidePanel.BG.Width - LayoutUtils.GetInsets().Right;
			mSidePanel.X = (mapBounds.Width) - mSidePanel.BG.Width / 2 - LayoutUtils.GetInsets().Right;
			TweenLite.To(mSidePanel, instant ? 0 : 200, new TweenLiteArgs() { X = X }, kPanelSlideInTag);
		}

		/// <summary>
		/// Regular campaigns show the enemy list with the battle-info header. Event battles show
		/// the radio header and the requirements view, fill the eligible team and requirement data,
		/// and then compute the lock. mEnemies must already be set by SetData.
		/// </summary>
		private void SetMinfigsSection()
		{
			mSidePanel.HeaderBattleInfo.Visible = bIsRegularCampaign;
			mSidePanel.HeaderEvents.Visible = !bIsRegularCampaign;

			if (bIsRegularCampaign)
			{
				SetEventRequirementMode(false);
				mSidePanel.Requirements.Visible = false;
				mSidePanel.Lock.Visible = false;
				SetMinifigListData(mEnemies.Count);
			}
			else
			{
				SetEventRequirementMode(true);

				BattleRestrictions restrictions = mCurrentBattleData?.Restrictions;

				// A missing restriction falls back to gear tier 0 for both the colour and the
				// text.
				int tier = restrictions?.RecommendedGearTier ?? 0;
				mSidePanel.Requirements.Level.TF.SetText(restrictions?.RecommendedLevel);
				mSidePanel.Requirements.GearScoreTF.TextColor = MinifigUIUtils.GetGearRankColor(tier);
				mSidePanel.Requirements.GearScoreTF.SetText(tier);

				mEligibleTeam = EventEligibilityUtils.GetEligibleData(restrictions);
				SetMinifigListData(mEligibleTeam.Count);

				mRequirementsData = EventEligibilityUtils.GetRequirementsList(restrictions);
				// Each requirement is first checked against the eligible team; only then are the
				// list count and the lock computed, because both read these results.
				mRequirementsData.ForEach(req => req.SetupIsRestrictionMet(mEligibleTeam, restrictions));

				SetRequirementsListData(mRequirementsData.Count);
				SetEventRestrictionsLock();
			}
		}

		/// <summary>
		/// Locks the panel unless the team and requirements give EventEligibility.Pass. The lock
		/// text asks for a count of eligible minifigs, or eligible sets when the restrictions
		/// require sets, and the count defaults to 1 without restrictions.
		/// </summary>
		private void SetEventRestrictionsLock()
		{
			EventEligibility eligibility = EventEligibilityUtils.GetEventEligibility(mEligibleTeam, mRequirementsData, mCurrentBattleData?.Restrictions);
			bIsRestrictionLocked = eligibility != EventEligibility.Pass;
			mSidePanel.Lock.Visible = bIsRestrictionLocked;

			LocalizationComponent Localize = GameApplication.Instance.World.GetLocalization();
			BattleRestrictions mRestrictions = mCurrentBattleData?.Restrictions;
			string key = !(mRestrictions != null && mRestrictions.IsSetRequired)
				? Localization.CAMPAIGNS.REQUIREMENTS_MFS
				: Localization.CAMPAIGNS.REQUIREMENTS_SET_MFS;

			string number = Localize.FormatString(key, mRestrictions?.NumMinifigsRequired ?? 1);
			mSidePanel.Lock.TF.SetText(Localization.CAMPAIGNS.REQUIREMENTS_NEED_ELIGIBLE, number);
		}

		/// <summary>
		/// Switches between the minifig list and the requirements list, each together with its
		/// scroll bar, so only one of the two is visible at a time.
		/// </summary>
		private void SetEventRequirementMode(bool required)
		{
			mSidePanel.MinifigList.Visible = mSidePanel.MinifigScrollBar.Visible = !required;
			mSidePanel.Requirements.Visible = mSidePanel.RequirementsScrollBar.Visible = required;
		}

		/// <summary>
		/// Pads the backer 50 units wider than the label's text width.
		/// </summary>
		private void EnemiesTF_TextChanged(object sender, EventArgs args, TextLabelBackerNineSlice bg)
		{
			CSTextfield tf = sender as CSTextfield;
			bg.ResizeWidth(tf.TextWidth + 50f);
		}

		/// <summary>
		/// Detaches from the profile events and removes the panel from its layer. Since mSidePanel
		/// is cleared, the controller is not meant to be used after this call.
		/// </summary>
		public void Destroy()
		{
			PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
			PlayerProfile.Instance.CampaignProfileData.OnDailyCompletionsModified -= UpdateDailyCompletions;
			UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, mSidePanel);
			mCurrentCampaign = null;
			mCurrentBattleData = null;
			mChapterData = null;
			mSidePanel = null;
		}

		/// <summary>
		/// Stores the event before the shared overload runs, because the replay setup and the
		/// event-started flag in that overload read mEventCampaign.
		/// </summary>
		public void SetData(EventCampaignData eventCampaign, BattleData data)
		{
			mEventCampaign = eventCampaign;
			SetData(eventCampaign?.Campaign, data);
		}

		/// <summary>
		/// The order of steps matters here. mEnemies and mRewards must be filled before the lists
		/// are given their counts, because the item callbacks index into them. SetMinfigsSection
		/// sets the restriction lock before UpdateDailyCompletions reads it.
		/// </summary>
		public void SetData(Campaign campaign, BattleData data)
		{
			LogUtils.Assert(campaign != null && data != null, "Unable to set data. Campaign or Battle Data is bad.");
			if (campaign == null || data == null)
				return;

			CampaignProfileData CampaignCompletionData = PlayerProfile.Instance.CampaignProfileData;
			CampaignCompletionData.SetCampaignToViewed(campaign);

			// Reset here so that a regular battle never keeps the lock left by an earlier event
			// battle, since only the event path sets it again.
			bIsRestrictionLocked = false;
			mCurrentCampaign = campaign;
			mCurrentBattleData = data;
			mChapterData = CampaignCompletionData.GetChapterCompletionData(campaign.CampaignId, data.ChapterIndex);
			mEnemies = GetEnemies(data.Definition);
			mRewards = GetRewards(data.Definition);

			// Event mode requires both: restrictions on the battle and a Challenge or Event
			// campaign type. Any other case is shown as a regular battle.
			bIsRegularCampaign =
				mCurrentBattleData.Restrictions == null ||
				(mCurrentCampaign.EventType != ActionPhaseModeComponent.CampaignEventType.Challenge &&
				 mCurrentCampaign.EventType != ActionPhaseModeComponent.CampaignEventType.Event);

			if (mChapterData != null)
			{
				// A battle newly perfected plays the auto animation once. Its path is then
				// removed, so opening the same battle again does not replay the animation.
				if (mChapterData.RecentPerfectedBattles.Contains(mCurrentBattleData.Path))
				{
					mSidePanel.Auto.GotoAndPlay(0);
					mChapterData.RecentPerfectedBattles.Remove(mCurrentBattleData.Path);
				}
			}

			// When the victory condition is anything other than defeating all enemies, the
			// win-condition icon is shown and the description is shifted right by the icon's width
			// plus 10. For example, rect.X 20, width 300 and an icon width of 40 give X 70 and
			// width 250.
			if (data.Definition.VictoryCondition == VictoryCondition.DefeatAllEnemies)
            {
				mSidePanel.DescriptionTF.X = rect.X;
				mSidePanel.DescriptionTF.Y = rect.Y;
				mSidePanel.DescriptionTF.Width = rect.Width;
				mSidePanel.DescriptionTF.Height = rect.Height;
				mSidePanel.WinCondition.Visible = false;
			}
            else
            {
				mSidePanel.WinCondition.Visible = true;
				float winConditionWidth = mSidePanel.WinCondition.Width + 10;
				mSidePanel.DescriptionTF.X = rect.X + winConditionWidth;
				mSidePanel.DescriptionTF.Y = rect.Y;
				mSidePanel.DescriptionTF.Width = rect.Width - winConditionWidth;
				mSidePanel.DescriptionTF.Height = rect.Height;
			}
			mSidePanel.TitleTF.SetText(mCurrentBattleData.Definition.BattleName);
			mSidePanel.DescriptionTF.SetText(mCurrentBattleData.Definition.DescriptionLoc);

			GameDatabase gameDB = GameDatabase.Instance;
			string currencyType = mCurrentCampaign.EnergyUsed;
			mSidePanel.Auto.AutoBtn.Placeholder.SwapImage(gameDB.TryGetCurrencyItem(currencyType)?.GetFullImagePathWithStroke(), UIUtils.MovieClipScaleMode.ConstrainAll);
			mSidePanel.BattleBtn.Placeholder.SwapImage(gameDB.TryGetCurrencyItem(currencyType)?.GetFullImagePathWithStroke(), UIUtils.MovieClipScaleMode.ConstrainAll);

			// A loot cost above zero shows the currency icon, a side label and the cost; otherwise
			// only the centred label is filled. The battle button follows the same rule using its
			// energy cost.
			bool lootable = mCurrentBattleData.Definition.LootCost > 0;
			mSidePanel.Auto.AutoBtn.Placeholder.Visible = lootable;
			mSidePanel.Auto.AutoBtn.AutoCenteredTF.SetText(lootable ? string.Empty : Localization.ENTRY.BUTTON_SIM);
			mSidePanel.Auto.AutoBtn.AutoTF.SetText(lootable ? Localization.ENTRY.BUTTON_SIM : string.Empty);
			mSidePanel.Auto.AutoBtn.CostTF.SetText(lootable ? mCurrentBattleData.Definition.LootCost.ToString() : string.Empty);

			bool battleable = mCurrentBattleData.Definition.EnergyCost > 0;
			mSidePanel.BattleBtn.Placeholder.Visible = battleable;
			mSidePanel.BattleBtn.BattleCenteredTF.SetText(battleable ? string.Empty : Localization.ENTRY.BUTTON_BATTLE);
			mSidePanel.BattleBtn.BattleTF.SetText(battleable ? Localization.ENTRY.BUTTON_BATTLE : string.Empty);
			mSidePanel.BattleBtn.CostTF.SetText(battleable ? mCurrentBattleData.Definition.EnergyCost.ToString() : string.Empty);

			mSidePanel.Replay.PlayableInTF.SetText(Localization.CAMPAIGNS.BATTLE_PLAYABLE_IN);

			// The refresh option appears only when skipping the timer has a cost and the event is
			// active, with no event counting as active. The cost label embeds the hard-currency
			// icon as an image tag before the amount.
			if (mCurrentBattleData?.Definition.SkipTimerCost > 0 && (mEventCampaign?.EventTimeInfo?.EventActive ?? true))
			{
				mSidePanel.Replay.GotoAndStop("CanRefresh");
				mSidePanel.Replay.PlayableInTF.Align = TextFormatAlign.Center;
				string replayCurrencyIcon = GameDatabase.Instance?.TryGetCurrencyItem("HardCurrency")?.GetFullImagePathWithStroke();
				mSidePanel.Replay.SkipReplayBtn.CostTF.SetText("<img style=\"vertical-align:top;\" src=\"{0}\" width=\"45\", height=\"52\"> {1}", replayCurrencyIcon, mCurrentBattleData?.Definition.SkipTimerCost);
				mSidePanel.Replay.SkipReplayBtn.Visible = true;
			}
			else
			{
				mSidePanel.Replay.GotoAndStop("NoRefresh");
				mSidePanel.Replay.PlayableInTF.Align = TextFormatAlign.Left;
				mSidePanel.Replay.SkipReplayBtn.Visible = false;
			}

			bHasEventStarted = mEventCampaign?.EventTimeInfo?.EventStarted ?? true;

			SetRewardsListData(mRewards.Count);
			SetMinfigsSection();

			UpdateDailyCompletions();
		}

		/// <summary>
		/// When locked, everything is hidden. Otherwise Battle is disabled when CanBattle fails,
		/// and Auto is disabled whenever Battle is disabled or looting is not allowed. With
		/// attempts left and the event active, Battle is shown, plus Auto if the battle allows
		/// loot; otherwise only the replay section is shown.
		/// </summary>
		private void UpdateButtonStates()
		{
			if (bIsRestrictionLocked)
			{
				mSidePanel.Auto.Visible = false;
				mSidePanel.BattleBtn.Visible = false;
				mSidePanel.Replay.Visible = false;
			}
			else
			{
				bool canAutoLoot = CampaignManagerComponent.Instance.GetCanLootBattle(mCurrentCampaign, mChapterData, mCurrentBattleData.ChapterIndex, mCurrentBattleData.Definition);

				mSidePanel.Auto.AutoBtn.DisabledFunction = null;
				mSidePanel.BattleBtn.Disabled = !CanBattle();
				mSidePanel.Auto.AutoBtn.Disabled = mSidePanel.BattleBtn.Disabled || !canAutoLoot;

				// Compared with 0, not with > 0, so a negative count still shows the Battle and
				// Auto buttons.
				bool bAttemptsLeft = mRemainingNodeAttempts != 0;
				bool bLootPermitted = mCurrentBattleData.Definition.CanLoot;
				bool isEventActive = mEventCampaign?.EventTimeInfo?.EventActive ?? true;

				mSidePanel.Auto.Visible = bAttemptsLeft && bLootPermitted && isEventActive;
				mSidePanel.BattleBtn.Visible = bAttemptsLeft && isEventActive;
				mSidePanel.Replay.Visible = !bAttemptsLeft || !isEventActive;

				mSidePanel.BattleBtn.Parent.Name = "SidePanel";
				mSidePanel.BattleBtn.SetupId();
 			}
		}

		/// <summary>
		/// Counters and buttons are hidden while the panel is locked or the event is inactive; the
		/// button state is still refreshed before returning. Otherwise the remaining attempts are
		/// fetched for this battle's position in its chapter's template list, and then the buttons
		/// are updated.
		/// </summary>
		private void UpdateDailyCompletions()
		{
			bool bEventActive = mEventCampaign?.EventTimeInfo?.EventActive ?? true;
			if(bIsRestrictionLocked || !bEventActive)
			{
				mSidePanel.Remaining.Visible = false;
				UpdateButtonStates();
				return;
			}

			// This is the index of this battle's template within its chapter, and it is passed on
			// as the refresh index.
			int refreshIndex = mCurrentCampaign.Chapters[mCurrentBattleData.ChapterIndex].BattleDefTemplates.IndexOf(mCurrentBattleData.Definition.TemplatePath);
			mRemainingNodeAttempts = CampaignManagerComponent.Instance.GetRemainingNodeAttempts(mCurrentCampaign.CampaignId, mCurrentBattleData.Definition, mCurrentBattleData.Definition.TemplatePath, mCurrentBattleData.ChapterIndex, refreshIndex);
			// Gold when attempts remain, orange at zero. The color is written into the label as a
			// hex colour code.
			uint remainingColor = mRemainingNodeAttempts > 0 ? 0xF0C350u : 0xFF4E00u;
			// A negative count hides the label. For example, 3 attempts produce the text "<font
			// color='#F0C350'>x 3</font> REMAINING".
			mSidePanel.Remaining.Visible = mRemainingNodeAttempts >= 0;
			mSidePanel.Remaining.TF.SetText(string.Format("<font color='#{0:X6}'>x {1}</font> REMAINING", remainingColor, mRemainingNodeAttempts));
			UpdateButtonStates();
		}

		/// <summary>
		/// Sets the item count and sizes the bar by the smaller of two ratios: shown items to total
		/// items, and list width to content width. For example, 4 of 10 items shown on a 300-wide
		/// track gives a bar of at most 120. The bar is visible when not all items fit or the
		/// content is more than 2% wider than the list, and it is reset to the start.
		/// </summary>
		private void UpdateListCount(int dataLength, SwfScrollableList list, ScrollBar scrollBar)
		{
			list.DataLength = dataLength;

			//	Update scrollbar.
			float itemPercentage = GameMath.Clamp01(list.GetDisplayedItems().Count() / (float)dataLength);
			float lenPercentage = list.Width / list.GetDisplayedItems().GetAlignmentBounds().Width;
			scrollBar.Bar.ResizeWidth(GameMath.Min(itemPercentage * scrollBar.BG.Width, lenPercentage * scrollBar.BG.Width));
			scrollBar.Visible = !(itemPercentage == 1 || float.IsNaN(itemPercentage)) || (lenPercentage < (100 - 2) / 100f);
			UpdateScrollBarPosition(scrollBar, 0);
		}

		private void UpdateScrollBarPosition(ScrollBar target, float percentage)
		{
			// Maps 0 to the track's left edge and 1 to the point where the bar's right edge meets
			// the track's end. For example, a 300-wide track, a 120-wide bar and 0.5 place the bar
			// 90 from BG.X.
			target.Bar.X = target.BG.X + ((target.BG.Width - target.Bar.Width) * percentage);
		}

		public void OnUpdate()
		{
			// Ticking is paused while the locked popup is on top.
			if (UIPopupManager.Instance.TopPopup is LockedPopupController) return;

			DateTime currentDate = ServerTimeManager.GetInstance().GetCurrentTime();
			EventTimerInfo timerInfo = mEventCampaign?.EventTimeInfo;
			bool bEventActive = timerInfo?.EventActive ?? true;

			// EventActive falls back to true when there is no timer info, so timerInfo is never
			// null inside this branch.
			if (!bEventActive)
			{
				if (!timerInfo.EventStarted)
				{
					mSidePanel.Replay.BattleReplay.TimerTF.SetText(timerInfo.StartTimer.GetRemainingTime(currentDate).ToHumanReadableString(true));
				}
				else if (timerInfo.EventEnded)
				{
					// Called on every tick after the event ends, so the manager's Try method is
					// what keeps the popup from appearing more than once.
					CampaignManagerComponent.Instance.TryShowEventExpiryPopup(mCurrentCampaign);
				}
			}
			else if(!bHasEventStarted)
			{
				bHasEventStarted = true;
				UpdateDailyCompletions();
			}
			else if (!(mRemainingNodeAttempts > 0))
			{
				var loginTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("DailyLogin");
				if (loginTimeChecker != null && loginTimeChecker.IsRunning())
				{
					if (!mSidePanel.Replay.BattleReplay.Visible)
					{
						UpdateDailyCompletions();
					}

					mSidePanel.Replay.BattleReplay.TimerTF.SetText(loginTimeChecker.GetRemainingTime(currentDate).ToHumanReadableString(true));
				}
				else if (mSidePanel.Replay.BattleReplay.Visible)
				{
					UpdateDailyCompletions();
				}
			}
		}

		/// <summary>
		/// Any scroll cancels the pending fade, shows the bar fully and moves it to the scroll
		/// percentage.
		/// </summary>
		private void OnListScroll(ScrollBar scrollBar, int tweenTag, CSScrollEventArgs obj)
		{
			TweenMax.KillAllByTag(tweenTag);
			scrollBar.Alpha = 1;
			UpdateScrollBarPosition(scrollBar, obj.Percent);
		}

		/// <summary>
		/// When scrolling stops, the bar fades out over 500 after a delay of 500; the shared tag
		/// lets the next scroll cancel that fade.
		/// </summary>
		private void OnListIdle(ScrollBar scrollBar, int tweenTag)
		{
			TweenMax.KillAllByTag(tweenTag);
			TweenLite.To(scrollBar, 500, new TweenLiteArgs()
			{
				Delay = 500,
				Alpha = 0
			}, tweenTag);
		}

		private void OnRadioTapped(SwfRadio sender, string previous, string current)
		{
			// Any radio key other than "Required" shows the minifig list.
			SetEventRequirementMode(current == "Required"); //hardcoded key from scaleform asset
		}

		//#################################################

		#region List #1

		//--------------Setup List--------------
		private void InitMinifigList(MinifigList list)
		{
			// The negative spacing makes neighbouring items overlap horizontally.
			HorizontalLayout layout = new HorizontalLayout() { HSpacing = -15 };

			list.Init(typeof(ListItem), layout, true);

			list.OnItemSet += OnMinifigItemSet;
			list.OnScroll += (e) => OnListScroll(mSidePanel.MinifigScrollBar, kMFTag, e);
			list.OnIdle += () => OnListIdle(mSidePanel.MinifigScrollBar, kMFTag);
		}

		//--------------Using the List--------------
		private void SetMinifigListData(int count)
		{
			UpdateListCount(count, mSidePanel.MinifigList, mSidePanel.MinifigScrollBar);
		}

		//--------------Item Customization--------------
		private void OnMinifigItemSet(MovieClip sender, int index)
		{
			// The source list must match the mode; it is the same list whose count
			// SetMinifigsSection passed to the list.
			MinifigUIData data = bIsRegularCampaign ? mEnemies[index] : mEligibleTeam[index];

			ListItem clip = sender as ListItem;
			bool bUnlocked = data.Rank >= 1;
			bool bIsMinifigItem = true;

			if (!bIsRegularCampaign)
			{
				EligibilityItemUIData eligData = data as EligibilityItemUIData;
				bIsMinifigItem = eligData.ItemType == EligibilityItemType.Minifig;
				string state = bIsMinifigItem ? "minifig" : "set";
				state = !bUnlocked ? state + "_locked" : (!eligData.AreAllRequirementsMet ? state + "_ineligible" : state);
				clip.GotoAndStop(state);
				clip.TalismanPlaceholder?.SwapImage(eligData.TalismanImageId, UIUtils.MovieClipScaleMode.ConstrainAll);

				if (!bUnlocked)
				{
					MinifigUIUtils.SetShardProgress(eligData.CurrentShards, eligData.RequiredShards, clip.Shards.XpBar, clip.Shards.ShardsTF, clip.Shards.XpBar.Ready, clip.Shards.XpBar.fillbar);
				}
			}
			else
			{
				clip.GotoAndStop("minifig");
			}

			if (bUnlocked)
			{
				clip.PowerTF?.SetText(data.Power.ToString());
				clip.Level?.TF.SetText(data.Level.ToString());
				clip.GearRank?.GotoAndStop(data.GearLevel);
				// The star frames are zero-based, so a rank of 1 selects frame 0.
				clip.Stars?.GotoAndStop(data.Rank - 1);
			}

			// Regular enemies are always drawn as minifigs; only event set entries use the set
			// placeholder.
			if (bIsMinifigItem)
			{
				clip.Placeholder.SwapImage(data.ImageId, UIUtils.MovieClipScaleMode.ConstrainAll);
			}
			else
			{
				clip.SetPlaceholder.SwapImage(data.ImageId, UIUtils.MovieClipScaleMode.ConstrainAll);
			}
		}

		#endregion

		//#################################################

		#region List #2

		//--------------Setup List--------------
		private void InitRewardsList(RewardsList list)
		{
			HorizontalLayout layout = new HorizontalLayout() { HSpacing = -13 };

			list.Init(typeof(RewardItem), layout, true);

			list.OnItemSet += OnRewardItemSet;
			list.OnScroll += (e) => OnListScroll(mSidePanel.RewardsScrollBar, kRewardTag, e);
			list.OnIdle += () => OnListIdle(mSidePanel.RewardsScrollBar, kRewardTag);
			list.OnItemTapped += OnRewardItemTapped;
			// The default mask is replaced by a horizontal gradient that fades 25 units at each
			// edge, given as a fraction of the list width. A 500-wide list gives stops 0, 0.05,
			// 0.95 and 1.
			list.RemoveMask();
			float maskGradient = 25.0f / list.Width;
			list.AddGradientMask(new[] { 0, maskGradient, 1 - maskGradient, 1 });
		}

		//--------------Using the list--------------
		private void SetRewardsListData(int count)
		{
			UpdateListCount(count, mSidePanel.RewardsList, mSidePanel.RewardsScrollBar);
		}

		//--------------Item Customization--------------
		private void OnRewardItemSet(MovieClip sender, int index)
		{
			GameDatabase gameDB = GameDatabase.Instance;
			RewardInfo reward = mRewards[index];

			RewardItem clip = sender as RewardItem;

			LocalizationComponent Localize = GameApplication.Instance.World.GetLocalization();
			string min = Localize.FormatNumber(reward.MinimumAmount);
			string max = Localize.FormatNumber(reward.MaximumAmount);
			string amount = min;
			if (!min.Equals(max)) amount += "+";

			clip.First.Visible = reward.FirstTimeReward;

			bool bupdateflag = false;
            if (NotificationManager.Instance != null && NotificationManager.Instance.Contains(NotificationType.MaterialNeeded))
            {
				var itemids = NotificationManager.Instance.Get<CloneableList<ItemIdNotificationData>>(NotificationType.MaterialNeeded);
				bupdateflag = itemids?.Select(n => n.ID).Contains(reward.Key) ?? false;
			}
			clip.NotificationMini.Visible = bupdateflag;

			CollectibleClipUtils.SwapCollectibleClipWithAmount(clip.Placeholder, reward.Key, amount, false);
		}

		/// <summary>
		/// Opens the item description for the tapped reward on top of the current UI.
		/// </summary>
		private void OnRewardItemTapped(MovieClip sender, int index)
		{
			RewardInfo reward = mRewards[index];
			new ItemDescriptionPopupController(reward.Key).PushOnTop();
		}

		#endregion

		//#################################################

		#region List #3

		//--------------Setup List--------------
		private void InitRequirementsList(RequirementsList list)
		{
			HorizontalLayout layout = new HorizontalLayout() { HSpacing = 0 };
			list.Init(typeof(RequirementItem), layout, true);

			list.OnItemSet += OnRequirementItemSet;
			list.OnScroll += (e) => OnListScroll(mSidePanel.RequirementsScrollBar, kRequirementsTag, e);
			list.OnIdle += () => OnListIdle(mSidePanel.RequirementsScrollBar, kRequirementsTag);
		}

		//--------------Using the List--------------
		private void SetRequirementsListData(int count)
		{
			UpdateListCount(count, mSidePanel.Requirements.List, mSidePanel.RequirementsScrollBar);
		}

		//--------------Item Customization--------------
		private void OnRequirementItemSet(MovieClip sender, int index)
		{
			RequirementItem clip = sender as RequirementItem;
			RestrictionItemData data = mRequirementsData[index];
			clip.Tag.RemoveAllChildren();

			switch (data.Restriction)
			{
				case RestrictionType.Item:
					clip.GotoAndStop("Item");
					clip.NameTF.SetText(data.Title);
					break;
				case RestrictionType.Rank:
					clip.GotoAndStop("Rank");
					MinifigUIUtils.SetRankOnStarStrip(clip.Stars, data.Tier);
					clip.NameTF.SetText(string.Empty);
					break;
				default:
					clip.GotoAndStop("Tag");
					TagUtils.TagData tagData = TagUtils.TryGetTagDataById(data.Id);
					if (tagData != null)
					{
						TagClip tagClip = TagUtils.CreateTag(tagData);
						clip.Tag.AddChild(tagClip);
					}
					break;
			}

			clip.Lock.Visible = !EventEligibilityUtils.GetIsRestrictionMetEnoughTimes(mEligibleTeam, data, mCurrentBattleData?.Restrictions);
			clip.Icon?.GotoAndStop(data.ItemType.ToString());
			clip.Swappable?.SwapImage(data.ImagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
		}

		#endregion

		/// <summary>
		/// Collects enemies from all waves in order of first appearance. Repeats are dropped
		/// according to MinifigUIData's equality, which Contains uses.
		/// </summary>
		private List<MinifigUIData> GetEnemies(BattleDefinition definition)
		{
			List<MinifigUIData> enemies = new List<MinifigUIData>();
			foreach (var wave in definition.Waves)
			{
				foreach (var enemy in wave.EnemyMinifiginfos)
				{
					MinifigUIData enemyData = new MinifigUIData(enemy.StoreId)
					{
						Level = enemy.Level,
						Rank = enemy.Rank,
						GearLevel = enemy.GearRank,
					};

					if (!enemies.Contains(enemyData))
						enemies.Add(enemyData);
				}
			}

			return enemies;
		}

		/// <summary>
		/// Reward entries of the table category are replaced by their expanded table entries, added
		/// at the end. First-time rewards are kept only while the battle is not complete. The final
		/// sort is stable, so first-time rewards come first and the rest keep their order.
		/// </summary>
		private List<RewardInfo> GetRewards(BattleDefinition definition)
		{
			bool isComplete = mChapterData?.IsBattleComplete(definition.TemplatePath) ?? false;

			var tableRewards = definition?.GetRewards()?.Rewards.Where(r => r.RewardDropCategory == RewardInfo.DropCategory.Table).ToList();

			// Offsetting.
			List<RewardInfo> offsetTableRewardsList = new List<RewardInfo>();
			foreach (var reward in tableRewards)
			{
				offsetTableRewardsList.AddRange(definition?.GetRewards()?.GetTableAsRewardsList(reward));
			}

			// Minus the real rewards for non-looted boards.
			List<RewardInfo> rewards = definition?.GetRewards()?.Rewards.Where(r => (r.FirstTimeReward && !isComplete) || (!r.FirstTimeReward && r.RewardDropCategory != RewardInfo.DropCategory.Table)).ToList();

			// Add "real" table rewards to the end of what we just filtered above.
			rewards.AddRange(offsetTableRewardsList);

			List<RewardInfo> result = rewards.OrderByDescending(r => r.FirstTimeReward).ToList() ?? new List<RewardInfo>();
			return result;
		}

		/// <summary>
		/// Battle is refused when no attempts are left, when the battle is locked, when a Challenge
		/// does not run on today's local weekday, or when a non-replayable Event battle is already
		/// complete. Every other case passes.
		/// </summary>
		private bool CanBattle()
		{
			if (mRemainingNodeAttempts == 0)
				return false;

			if (!mCurrentBattleData.IsUnlocked)
				return false;

			if (mCurrentCampaign is Challenge)
			{
				if (!(mCurrentCampaign as Challenge).DaysRunning.Contains(ServerTimeManager.GetInstance().GetCurrentLocalTime().DayOfWeek))
				{
					return false;
				}
			}
			else if (mCurrentCampaign is Event)
			{
				bool battleComplete = mChapterData?.IsBattleComplete(mCurrentBattleData.Definition.TemplatePath) ?? false;

				if((mCurrentCampaign as Event).IsReplayable == false && battleComplete)
					return false;
			}
			return true;
		}

		private void OnAutoButtonTapped(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");
			OnAuto?.Invoke();
		}

		private void OnBattleButtonTapped(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");
			OnBattle?.Invoke();
		}

		private void OnRefreshAttemptsTapped(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");
			OnRefreshAttempts?.Invoke();
		}

		/// <summary>
		/// Every inventory change recomputes the button states from current data.
		/// </summary>
		private void OnInventoryChanged(string storeId, long previous, long current) => UpdateButtonStates();
	}
}
