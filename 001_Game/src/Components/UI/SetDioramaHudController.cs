/*
 * Builds and animates the overlay cards for a set diorama screen. For each set it makes a progress
 * card (name, shard bar, stars or lock, or a build button) and a reward bubble, places both near
 * the set's screen position on the OverHud layer, and fades each group in or out with staggered
 * tweens. OnSetupView must run first: it wires the child controllers, creates both card
 * dictionaries and reads the rank-up notifications that GenerateDioramaCards uses. OnUpdate must
 * be called each frame for the intro timers to fire, and bottom-bar presses switch modes through
 * SetMode. Card taps raise SetDioramaClicked with the set's id, and notification changes refresh
 * the card badges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Game.Components.Notifications;
using SwfInterface;
using SwfInterface.SetDiorama;
using UserInterface;

namespace Game.Components.UI
{
	/// <summary>
	/// Each set has at most one card of each kind, keyed by store id in mProgressCards and
	/// mRewardCards; adding a card for an id already present first removes the old one.
	/// </summary>
	[AssociatedView(typeof(SwfSetDioramaHudView))]
	public class SetDioramaHudController : HudController
	{
		#region itweenData
		/// <summary>
		/// Picks which dictionary and tween tag the shared animate and remove helpers work on.
		/// </summary>
		private enum CardType
		{
			Progress,
			Reward
		}

		/// <summary>
		/// SetMode reads the previous value of CurrentMode to choose its transition, so the order
		/// of mode changes decides which cards end up visible.
		/// </summary>
		private enum DioramaMode
		{
			Progress,
			Explore,
			Collect,
			Reward
		};

		private const int kChangeScreenAnimDelay    = 100;
		private const int kHighlightAnimDelay       = 400;

		/// <summary>
		/// Durations and delays, passed to the tween calls in the same unit as
		/// kPanelAnimationSpeedMS.
		/// </summary>
		private const int kPanelAnimationSpeedMS    = 250;
		private const int kCardAnimateInTime		= 200;
		private const int kCardAnimateOutTime 		= 150;
		/// <summary>
		/// Card n in left-to-right order starts n * 25 after the first, so with four cards the last
		/// one starts 75 after the first.
		/// </summary>
		private const int kCardInBetweenDelay 		= 25;
		private const int kCardAnimationShift		= 63; // pixels diff before appearing

		/// <summary>
		/// Reward bubbles sit 100 above the set's position, while progress cards sit below it by
		/// 0.6 of their background height.
		/// </summary>
		private const int kRewardCardYOffset 		= -100;

		/// <summary>
		/// Every card tween carries its group's tag, so KillAllByTag can stop a running fade before
		/// the opposite one starts.
		/// </summary>
		public const int kProgressCardTweenTag		= 54703125;
		public const int kRewardCardTweenTag		= 64703125;
        #endregion

        #region RewardConstants

        /// <summary>
        /// Frame labels on the reward bubble clip and its BG child.
        /// </summary>
        private const string kRewardEnabledLabel    = "Enabled";
        private const string kRewardDisabledLabel   = "Disabled";
        private const string kRewardSelectedLabel   = "Selected";
        private const string kRewardBounceLabel     = "Bounce";

		#endregion

		#region cardData
		/// <summary>
		/// A struct, so a value read from a dictionary is a copy; only CardMC and NotificationMC
		/// are shared references. InitPosition is the resting spot: with Y 400, fade-in ends at 337
		/// and fade-out at 463.
		/// </summary>
		private struct SetCardData
		{
			public string                   SetId;
			public SwfMovieClip             CardMC;
			public SwfInterface.SetDiorama.Notification  NotificationMC;
			public bool                     Disabled;

			public Vector2                  InitPosition;
		}


		/// <summary>
		/// One entry per set reported ready to rank up; read when a progress card picks its badge.
		/// </summary>
		private struct SetNotificationData
		{
			public string 	StoreId;
			public ThemeID 	Theme;
		}
		#endregion

		private SwfSetDioramaHudView						mView;
		/// <summary>
		/// Read and written only by CheckIfAlreadyHoveringOverSet.
		/// </summary>
		private string 										LastSetHoveredOver { get; set; } = String.Empty;
		private DioramaMode									CurrentMode { get; set; } = DioramaMode.Progress;

		private Dictionary<string, SetCardData>               mProgressCards;
		private Dictionary<string, SetCardData>               mRewardCards;
		private List<SetNotificationData>                     mSetNotifications;

		private List<ThemeID>                                mThemes = new List<ThemeID>();

		public SetDioramaRewardsController					SetRewards { get; private set; } = new SetDioramaRewardsController();
		public SetDioramaBottomBarController				SetTools {get; private set;} = new SetDioramaBottomBarController();
		public SetDioramaThemesController					ThemeSelector { get; private set; } = new SetDioramaThemesController();

		/// <summary>
		/// Both delays are read once, when this controller is constructed, so later changes to them
		/// have no effect here.
		/// </summary>
		private ManualTimer mCardIntroTimer 				= new ManualTimer(SetDioramaController.Instance.SetCardEntryDelayMS);
		private ManualTimer mSelectorTimer                  = new ManualTimer(SetDioramaController.Instance.ThemesPanelEntryDelayMS);

		/// <summary>
		/// Raised with the tapped card's store id, or an empty string when no card matches the
		/// sender.
		/// </summary>
		public event Action<string> 						SetDioramaClicked;

		/// <summary>
		/// On the first setup the dictionaries are still null, so RemoveAllCards skips both; on a
		/// later setup it takes the old cards off the layer before the fresh dictionaries replace
		/// them.
		/// </summary>
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfSetDioramaHudView;

			mView.LegoAnchor (HorizontalAnchor.Right);
			mView.LegoAnchor (VerticalAnchor.Bottom);
			mView.RemovedFromStage += RemoveAllUIElements;

            ThemeSelector.Init(mView);
            SetTools.Init();
            SetTools.OnCameraPress  += () => SetMode(DioramaMode.Explore);
            SetTools.OnCancelPress  += () => SetMode(DioramaMode.Progress);
            SetTools.OnToolPress    += () => SetMode(DioramaMode.Collect);
			SetRewards.Init();

			RemoveAllCards();
			mProgressCards = new Dictionary<string, SetCardData>();
			mRewardCards   = new Dictionary<string, SetCardData>();
			// A snapshot taken once here; later changes reach existing badges only through
			// OnNotificationChangedEvent.
			mSetNotifications = GetNotifications();

			OnVisiblilityChanged += OnViewVisibilityChanged;

			// The bar starts hidden and unclickable until the selector timer shows it.
			HideThemesBar(false);
        }

		/// <summary>
		/// The timers are manual and advance only when this is called.
		/// </summary>
		public void OnUpdate()
		{
			mCardIntroTimer.Update();
			mSelectorTimer.Update();
		}

		/// <summary>
		/// Rebuilds every card from the given list; the new cards stay at alpha 0 until a fade-in
		/// runs. The shard target is the table entry for the next rank: rank 2 with a 5-entry table
		/// reads entry 3, while rank 4 gives 0 because 5 &gt; 5 is false, which hides the bar.
		/// </summary>
		public void GenerateDioramaCards(List<SetDiorama.SetUIInfo> dioramas)
		{
			GameDatabase gameDatabase = GameDatabase.Instance;
			PlayerProfile profile = PlayerProfile.Instance;

			RemoveAllCards();
			foreach (var diorama in dioramas)
			{
				SetItem set                 = gameDatabase.TryGetSetItem(diorama.StoreId);
				int shardCount              = Convert.ToInt32(profile.InventoryData.ItemCount(diorama.StoreId));
				LegoSetData legoSetData     = profile.LegoSetsProfileData.GetLegoSetData(diorama.StoreId);
				var sheardTable             = gameDatabase.SetShardTable;
				int setLevel                = legoSetData?.Rank ?? 0;
				int requiredShardAmount     = (sheardTable.Count > setLevel + 1) ? (int)sheardTable[setLevel + 1] : 0;
				AddProgressCard(diorama.StoreId, diorama.SetPosition, set.SetNameLoc, shardCount, requiredShardAmount, setLevel);
				AddRewardCard(diorama.StoreId, diorama.SetPosition, setLevel > 0);
			}

			// Removing before adding keeps one subscription however often this is called.
			NotificationManager.Instance.NotificationChanged -= OnNotificationChangedEvent;
			NotificationManager.Instance.NotificationChanged += OnNotificationChangedEvent;
		}

        /// <summary>
        /// With no reward card for the id, FirstOrDefault yields a default struct with a null SetId
        /// and a zero position. Here a set counts as unlocked whenever profile data exists, while
        /// reward cards test rank &gt; 0.
        /// </summary>
        public void ShowRewards(string storeId)
		{
			SetCardData setCardData             = mRewardCards.Values.FirstOrDefault(d => d.SetId == storeId);
			LegoSetData legoSetData             = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId);
			bool isUnlocked                     = legoSetData != null;
			SetRewards?.ShowRewardsForSet(setCardData.SetId, setCardData.InitPosition, isUnlocked);
        }

		public void HideRewards()
		{
			SetRewards?.HideRewards();
		}

		/// <summary>
		/// Both timers start together, so the bar and the progress cards appear after their own
		/// delays, counted only through OnUpdate.
		/// </summary>
		public void StartIntroAnimations()
		{
			mSelectorTimer.Callback = () => ShowThemesBar(true);
			mCardIntroTimer.Callback = () => StartCardEntryAnim();

			mSelectorTimer.Start();
			mCardIntroTimer.Start();
		}

		/// <summary>
		/// One tab per diorama, in list order; repeated themes are kept.
		/// </summary>
		public void SetThemes(List<Diorama> dioramas, ThemeID selected)
		{
			mThemes = dioramas.Select(d => d.Theme).ToList();
			ThemeSelector.Setup(mThemes);
			ThemeSelector.SetSelectedTab(selected);
		}

		/// <summary>
		/// Progress always fades progress cards in, restoring the themes bar after Explore and
		/// otherwise hiding reward cards without removing them (instantly when leaving Reward).
		/// Explore hides the freemium bar, themes bar and progress cards. Collect swaps progress
		/// for reward cards only when coming from Progress.
		/// </summary>
		private void SetMode(DioramaMode mode)
		{
			switch (mode)
			{
				case DioramaMode.Progress:
					FreemiumBarController.Instance.Visible = true;
					SetTools.HighlightToolButton(false);
                    SetTools.AnimateShowToolButton(false);
					if (CurrentMode == DioramaMode.Explore)
					{
						ShowThemesBar(true);
						SetTools.AnimateShowToolPanel(false);
					}
					else
					{
						AnimateOutAllCards(CardType.Reward, false, CurrentMode == DioramaMode.Reward);
					}
					AnimateInAllCards(CardType.Progress);
					break;
				case DioramaMode.Explore:
					FreemiumBarController.Instance.Visible = false;
					SetTools.HighlightToolButton(false);
                    SetTools.AnimateHideToolButton(false);
                    HideThemesBar(true);
					AnimateOutAllCards(CardType.Progress, false);
					break;
				case DioramaMode.Collect:
					SetTools.HighlightToolButton(true);
					if (CurrentMode == DioramaMode.Progress)
					{
						AnimateOutAllCards(CardType.Progress, false);
						AnimateInAllCards(CardType.Reward);
					}
					break;
				case DioramaMode.Reward:
					break;
			}

			// Set after the switch because the cases above compare against the previous mode; the
			// rewards panel closes on every change.
			CurrentMode = mode;
			SetRewards.HideRewards();
		}
		#region Buttons
		/// <summary>
		/// Same result as the bottom bar's cancel press.
		/// </summary>
		public void ToolDropCancel()
		{
            SetMode(DioramaMode.Progress);
        }
        #endregion

        #region Hover Set        
		/// <summary>
		/// True only when the same id comes twice in a row, and it records the id each call: "A",
		/// "A", "B" returns false, true, false.
		/// </summary>
		public bool CheckIfAlreadyHoveringOverSet(string setId)
		{
			bool returnValue            = LastSetHoveredOver == setId;
			LastSetHoveredOver          = setId;
			return returnValue;
		}
		#endregion

		/// <summary>
		/// Cards live on the OverHud layer rather than inside the view, so they are shown and
		/// hidden here along with it.
		/// </summary>
		private void OnViewVisibilityChanged(bool visibility)
		{
			mProgressCards?.ForEach(p => p.Value.CardMC.Visible = visibility);
			mRewardCards?.ForEach(r => r.Value.CardMC.Visible = visibility);
			SetTools?.SetVisible(visibility);
		}

		private void RemoveAllUIElements(object sender, EventArgs e)
		{
			// Unsubscribes first so the teardown runs once per setup; OnSetupView subscribes
			// again.
			mView.RemovedFromStage -= RemoveAllUIElements;

			RemoveAllCards();
            SetRewards.Cleanup();
            SetTools?.Destroy();
            ThemeSelector.Cleanup();
			NotificationManager.Instance.NotificationChanged -= OnNotificationChangedEvent;
		}

		public void ShowThemesBar(bool animate)
		{
			if (animate)
                TweenLite.To(ThemeSelector.View, kPanelAnimationSpeedMS, new TweenLiteArgs()
                {
                    Alpha = 1
                });
			else
			{
				ThemeSelector.View.Alpha = 1;
			}
			// Input is turned on at once, even while the fade is still running.
			ThemeSelector.View.MouseChildren    = true;
			ThemeSelector.View.MouseEnabled     = true;
		}

		public void HideThemesBar(bool animate)
		{
			if (animate)
				TweenLite.To(ThemeSelector.View, kPanelAnimationSpeedMS, new TweenLiteArgs()
					{
						Alpha = 0
					});
			else
			{
				ThemeSelector.View.Alpha = 0;
			}
			// Input is cut at once, so the bar can't be clicked while it fades out.
			ThemeSelector.View.MouseEnabled = false;
			ThemeSelector.View.MouseChildren = false;
		}

		private void StartCardEntryAnim()
		{
			AnimateInAllCards(CardType.Progress);
		}

		/// <summary>
		/// By default the cards are removed once the fade ends; SetMode passes false so they stay
		/// for a later fade-in. An empty group returns before any tweens are stopped.
		/// </summary>
		private void AnimateOutAllCards(CardType type, bool remove = true, bool instant = false)
        {
			bool isProgressCard                          = type == CardType.Progress;
            Dictionary<string, SetCardData> cards      = isProgressCard ? mProgressCards : mRewardCards;
			int tweenTag                                = isProgressCard ? kProgressCardTweenTag : kRewardCardTweenTag;

			if (cards.Count == 0) return;

			TweenMax.KillAllByTag(tweenTag);

			// Sorted by X so the stagger runs left to right across the screen.
			List<KeyValuePair<string, SetCardData>>  cardList = cards.OrderBy(d => d.Value.InitPosition.X).ToList();

		    for (int cardIndex = 0; cardIndex < cardList.Count; cardIndex++)
			{
				SetCardData cardPair                    = cardList[cardIndex].Value;
				float newY 								= cardPair.InitPosition.Y + kCardAnimationShift;
				SwfMovieClip mc                         = cardPair.CardMC;
				int animationTime 						= instant ? 0 : kCardAnimateOutTime;
				int animationPosteriorDelay 			= instant ? 0 : cardIndex * kCardInBetweenDelay;
				// All cards share one duration, so the last card, with the largest delay, finishes
				// last and alone gets the removal callback.
				TweenLite.To(mc, animationTime, new TweenLiteArgs
				{
					Y                               = newY,
					Alpha                           = 0,
					Delay                           = animationPosteriorDelay,
					OnComplete                      = cardIndex == cardList.Count -1 && remove ? RemovePostTween(type) : null
				}, tweenTag);
			}
        }

        /// <summary>
        /// Unlike the fade-out, this runs on an empty group too: it still stops tagged tweens, but
        /// onComplete never fires.
        /// </summary>
        private void AnimateInAllCards(CardType type, TweenDelegate onComplete = null, bool instant = false)
        {
			bool isProgressCard                      = type == CardType.Progress;
			Dictionary<string, SetCardData> cards  = isProgressCard ? mProgressCards : mRewardCards;
			int tweenTag                            = isProgressCard ? kProgressCardTweenTag : kRewardCardTweenTag;

		    List<KeyValuePair<string, SetCardData>>  cardList = cards.OrderBy(d => d.Value.InitPosition.X).ToList();

			TweenMax.KillAllByTag(tweenTag);
            for (int cardIndex = 0; cardIndex < cardList.Count; cardIndex++)
			{
				SetCardData cardPair                    = cardList[cardIndex].Value;
				float newY 								= cardPair.InitPosition.Y - kCardAnimationShift;
				// Resetting alpha makes a card that was mid-fade start again from invisible.
				cardPair.CardMC.Alpha                   = 0;
                SwfMovieClip mc                         = cardPair.CardMC;
				int animationTime 						= instant ? 0 : kCardAnimateInTime;
				int animationPosteriorDelay 			= instant ? 0 : cardIndex * kCardInBetweenDelay;
				TweenLite.To(mc, animationTime, new TweenLiteArgs
				{
					Y                               = newY,
					Alpha                           = 1,
					Delay                           = animationPosteriorDelay,
					OnComplete                      = cardIndex == cardList.Count -1 ? onComplete : null
				}, tweenTag);
			}
        }

		/// <summary>
		/// Requires a reward bubble clip for the id; plays the bounce and holds the background on
		/// the selected frame.
		/// </summary>
		public void AnimateBounceRewardCard(string id)
		{
			SetCardData rewardData;
			mRewardCards.TryGetValue(id, out rewardData);
			var rewardBubble = (SwfInterface.SetDiorama.RewardBubbleMovieClip)rewardData.CardMC;
			rewardBubble.GotoAndPlay(kRewardBounceLabel);
			rewardBubble.BG.GotoAndStop(kRewardSelectedLabel);
        }

		/// <summary>
		/// Resets every reward card, the given id included: each stops on the bounce frame and its
		/// background goes back to enabled or disabled.
		/// </summary>
		public void ResetOtherRewardCardBackers(string id)
		{
			foreach(var card in mRewardCards)
			{
				var c = (SwfInterface.SetDiorama.RewardBubbleMovieClip)card.Value.CardMC;
				c.GotoAndStop(kRewardBounceLabel);
				c.BG.GotoAndStop(card.Value.Disabled ? kRewardDisabledLabel : kRewardEnabledLabel);
			}
		}

		#region Cards
		public void RemoveAllCards()
		{
			RemoveAllCardsByType(CardType.Progress);
			RemoveAllCardsByType(CardType.Reward);
		}

	    /// <summary>
	    /// The bar shows only if a next rank has a shard target. With 7 of 10 it shows 0.7 and "7 /
	    /// 10" at full alpha; with 10 of 10 the Ready mark shows and the text dims to 0.5. Position
	    /// example: pos (500, 300) with a 200 by 100 background gives (400, 360).
	    /// </summary>
	    private void AddProgressCard(string storeId, Vector2 pos, string name, int currentShards, int requiredShards, int starCount)
		{
			if (mProgressCards.ContainsKey(storeId)) RemoveCardOfType(CardType.Progress, storeId);
			SwfInterface.SetDiorama.ProgressContainerMovieClip view = new SwfInterface.SetDiorama.ProgressContainerMovieClip();

			view.XpBar.Visible = view.ShardsTF.Visible = requiredShards > 0;
			if (requiredShards > 0)
			{
				view.XpBar.SetProgress(requiredShards == 0 ? 0f : currentShards / (float)requiredShards, 0);
				view.XpBar.Ready.Visible = currentShards >= requiredShards;
				view.ShardsTF.SetText($"{currentShards} / {requiredShards}");
				view.ShardsTF.Alpha = currentShards >= requiredShards ? 0.5f : 1f;
				view.ShardsTF.TextColor = (uint)(currentShards >= requiredShards ? 0x14002D :  0xB996CD);
				view.SetNameTF.TextColor = (uint)(starCount > 0 ? 0xffffff : 0xB4B4D3);
			}
			view.XpBar.fillbar.Visible = currentShards > 0;
			view.SetNameTF.SetText(name);
            var card = new SetCardData()
            {
                SetId           = storeId,
                CardMC           = view,
                NotificationMC   = view.Notification,
				Disabled        = starCount == 0,
				InitPosition    =  new Vector2(pos.X - view.BG.Width / 2f, pos.Y + (view.BG.Height * 0.6f))
			};
			view.X = card.InitPosition.X;
			view.Y = card.InitPosition.Y;

            // set star count
            for (int i = 0; i < view.Stars.NumChildren; i++)
			{
				var star = view.Stars.GetChildByName<SwfInterface.SetDiorama.StarContainerMovieClip>($"Star{i + 1}");
				star.Fill.Visible = i < starCount;
			}

			// Show the lock or stars
			view.Stars.Visible 	= starCount > 0;
			view.Lock.Visible  	= starCount == 0;
			
			// With rank 0 and a target of 0 this is always true, so a locked set with no further
			// rank shows the build button.
			bool showBuildButton = starCount == 0 && currentShards >= requiredShards;
			if (showBuildButton)
			{
				// A build card hides every other child, and only its button gets a tap handler;
				// other cards take taps on the whole container.
				foreach (var child in view.Children)
				{
					if (child != view.BuildBtn)
					{
						child.Visible = false;
					}
				}

				view.BuildBtn.ButtonTap += Btn_ButtonTap;
				view.BuildBtn.TF.SetText(Game.Localization.ENTRY.BUTTON_BUILD);
			}
			else
			{
				view.TouchTap += Container_TouchTap;
			}
			view.BuildBtn.Visible = showBuildButton;
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, view);

			// Update the notification to have the count of the notifications for this set
			bool hasNotifications = mSetNotifications.Exists(data => data.StoreId == storeId);
			// The badge is 1 whenever any entry matches, whatever the number of entries.
			view.Notification.SetNotificationCount(hasNotifications ? 1 : 0);

			view.Alpha = 0;
            mProgressCards.Add(storeId, card);
		}
		
		/// <summary>
		/// The icon is the set's key reward item. The bubble is centered by its full width, locked
		/// bubbles are dimmed to 0.6, and no bubble takes mouse input.
		/// </summary>
		private void AddRewardCard(string storeId, Vector2 pos, bool isUnlocked)
		{
			if (mRewardCards.ContainsKey(storeId)) RemoveCardOfType(CardType.Reward, storeId);

			GameDatabase gameDatabase = GameDatabase.Instance;
			SwfInterface.SetDiorama.RewardBubbleMovieClip view = new SwfInterface.SetDiorama.RewardBubbleMovieClip();

			string itemStoreId = SetRewards.GetKeyRewardId(storeId);
			CollectibleClipUtils.SwapCollectibleClip(view.Icon, itemStoreId);
			var cardData                            = new SetCardData
			{
				SetId = storeId,
				CardMC = view,
				Disabled = !isUnlocked,
				InitPosition = new Vector2(pos.X - view.Width / 2f, pos.Y + kRewardCardYOffset)
			};
			view.X = cardData.InitPosition.X;
			view.Y = cardData.InitPosition.Y;

            view.Alpha = 0;
			view.BG.GotoAndStop(isUnlocked ? kRewardEnabledLabel : kRewardDisabledLabel);
			view.BG.Alpha = view.Icon.Alpha  = isUnlocked ? 1 : 0.6f;
			view.MouseEnabled = view.MouseChildren = false;

			view.LoopTimeline = false;
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, view);
			mRewardCards.Add(storeId, cardData);
		}

		/// <summary>
		/// Takes the card's clip off the layer and drops its entry; an unknown id does nothing.
		/// </summary>
		private void RemoveCardOfType(CardType type, string storeId)
		{
			var cardCollection = type == CardType.Progress ? mProgressCards : mRewardCards;
			if (cardCollection.ContainsKey(storeId))
			{
				UIRootNode.Instance.RemoveFromLayer(UILayer.OverHud, cardCollection[storeId].CardMC);
				cardCollection.Remove(storeId);
			}
		}

		/// <summary>
		/// The callback captures the dictionary chosen now and, when it runs, removes the clips of
		/// whatever cards it holds at that moment, not those present when the fade began.
		/// </summary>
		private TweenDelegate RemovePostTween(CardType type)
		{
			bool isProgressCard = type == CardType.Progress;
			Dictionary<string, SetCardData> cards = isProgressCard ? mProgressCards : mRewardCards;
			return (x, y) =>
			{
				foreach (var card in cards.Values)
				{
					UIRootNode.Instance.RemoveFromLayer(UILayer.OverHud, card.CardMC);
				}
				cards = new Dictionary<string, SetCardData>();
			};
		}
		
		/// <summary>
		/// Handles one group per call; a null dictionary, as before the first setup, is skipped.
		/// </summary>
		private void RemoveAllCardsByType(CardType type)
		{
			bool removeProgress = type == CardType.Progress;
			if (mProgressCards != null && removeProgress)
			{
				foreach (var card in mProgressCards.Values)
				{
					UIRootNode.Instance.RemoveFromLayer(UILayer.OverHud, card.CardMC);
				}
				mProgressCards.Clear();
			}
			else if (mRewardCards != null && !removeProgress)
			{
				foreach (var card in mRewardCards.Values)
					UIRootNode.Instance.RemoveFromLayer(UILayer.OverHud, card.CardMC);
				mRewardCards.Clear();
			}
		}

		/// <summary>
		/// One entry per id in the SetRankUpReady data, with the theme looked up in the database;
		/// empty when there is no such notification.
		/// </summary>
		private List<SetNotificationData> GetNotifications()
		{
			List<SetNotificationData> returnValue = new List<SetNotificationData>();
			NotificationManager notifications = NotificationManager.Instance;
			if (notifications.Contains(NotificationType.SetRankUpReady))
			{
				var ready = notifications.Get<CloneableList<ItemIdNotificationData>>(NotificationType.SetRankUpReady)?.ToList();
				ready?.ForEach(raw => {
					var set = GameDatabase.Instance.TryGetSetItem(raw.ID);
					returnValue.Add(new SetNotificationData
					{
						StoreId = raw.ID, 
						Theme = set.Theme
					});
				});
			}

			return returnValue;
		}

		private void OnNotificationChangedEvent(object sender, NotificationChangedEventArgs e)
		{
			// Only a SetRankUpReady change touches the badges. It first zeroes every badge, then
			// sets them again, to 1 for sets that have a card.
			if (e.Type != NotificationType.SetRankUpReady) return;
			foreach(var card in mProgressCards)
			{
				card.Value.NotificationMC?.SetNotificationCount(0);
			}
			switch(e.Type)
			{
				case NotificationType.SetRankUpReady:
					// Ids with no progress card are skipped.
					e.Get<CloneableList<ItemIdNotificationData>>().ToList().ForEach(n => {
						SetCardData card;
						if(mProgressCards.TryGetValue(n.ID, out card))
						{
							card.NotificationMC?.SetNotificationCount(1);
						}
					});
					break;
			}
		}
		#endregion

		/// <summary>
		/// Matches the sender to a card's build button by reference; if none matches, an empty id
		/// is raised.
		/// </summary>
		private void Btn_ButtonTap(object sender, EventArgs e)
		{
			SwfInterface.SetDiorama.BuildButton d = sender as SwfInterface.SetDiorama.BuildButton;
			string setID = string.Empty;

			foreach(var card in mProgressCards)
			{
				var progresscard = card.Value.CardMC as SwfInterface.SetDiorama.ProgressContainerMovieClip;
				if(progresscard.BuildBtn == d)
				{
					setID = card.Key;
				}
			}
			SetDioramaClicked?.Invoke(setID);
		}

		/// <summary>
		/// The sender may be a nested child of the card, so IsChildOf finds the card that contains
		/// it; if several match, the last one wins.
		/// </summary>
		private void Container_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			var go = sender as Ixtarex.Engine.UI.Flash.Display.DisplayObject;
			string setID = string.Empty;

			foreach (var card in mProgressCards)
			{
				var progresscard = card.Value.CardMC as SwfInterface.SetDiorama.ProgressContainerMovieClip;
				if (go.IsChildOf(progresscard))
				{
					setID = card.Key;
				}
			}
			
			SetDioramaClicked?.Invoke(setID);
		}
	}
}
