/*
 * Drives a side panel that shows one set's ability, rank stars, shard progress, status-effect
 * icons and a scrollable list of ability tiers, and lets the player build or rank up the set or go
 * look for more shards. The constructor creates the view and wires the tier list and buttons, Init
 * puts the view on the menu layer and parks it hidden, and SetData fills everything for one store
 * id from the game database and player profile. SetData also stores bHasMaxRank and
 * bHasEnoughShards, which OnAsyncSetLoaded and OnPanelStateChanged reuse to decide which buttons
 * show. Show and Hide slide the panel in from the right edge and subscribe or unsubscribe the
 * stage-resize handler that fits the list height. The see-more checkbox switches the tier list
 * between a contracted form and an expanded form of all tiers.
 */
using Ixtarex.Engine.UI.Layout;
using SwfInterface.UpgradeSetPanel;
using SwfInterface;
using Common;
using System;
using System.Linq;
using Ixtarex.Collections;
using System.Collections.Generic;
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game.Utils;
using Ixtarex.Engine.UI.Flash.Text;
using static UserInterface.UIUtils;
namespace Game.Components.UI
{
	public class UpgradeSetPanelController<T> : SidePanelControllerBase<T> where T : struct, IConvertible
	{
		/// <summary>
		/// Tag shared by the scroll-bar fade tweens so OnTierListScroll and OnTierListIdle can
		/// cancel a pending fade with KillAllByTag.
		/// </summary>
		private const int kScrollTag = 54345;

		private SwfUpgradeSetPanelMenuView mView;

		private Timer mTileTimer;

		private TweenLite mAnimationTween;

		/// <summary>
		/// Holds at most two tiers: the one at the current rank and the next one, built in
		/// SetTiersListData.
		/// </summary>
		protected List<AbilityRank> mCurrentTiersListData;

		protected List<AbilityRank> mAllTiersListData;

		protected const string kFrameLabelContracted = "Contracted";

		protected const string kFrameLabelExpanded = "Expanded";

		protected const string kFrameLabelLocked = "Locked";

		protected const string kFrameLabelUnlocked = "Unlocked";

		protected const string kFrameLabelDescription = "Description";

		protected const string kFrameLabelTierUnlocked = "UnlockedTier";

		protected const string kFrameLabelTierLocked = "LockedTier";

		protected const string kFrameLabelNextLevel = "NextLevel";

		/// <summary>
		/// Set by SetData; stays false when the next rank needs zero shards, so a zero requirement
		/// never counts as enough.
		/// </summary>
		protected bool bHasEnoughShards;

		/// <summary>
		/// The double cast boxes the enum value and unboxes it as T, which succeeds only when T is
		/// that enum type.
		/// </summary>
		public override T Type => (T)(object)SetDetailsMenuController.PanelType.UpgradeSet;

		public event Action<string> OnUpgradeRequested;

		private string StoreId { get; set; }

		private bool bHasMaxRank { get; set; }

		public int AbilityRank { get; protected set; }

		protected AbilityTiersList TiersList => mView?.TiersList;

		public UpgradeSetPanelController()
		{
			// The view is created here but only attached to the menu layer in Init.
			mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfUpgradeSetPanelMenuView>();
			mView.AbilityTypeTF.IsUpperCase = true;
			InitTiersList();
			InitButtons();
		}

		public override void Init()
		{
			UIRootNode.Instance.AddToLayer(UILayer.Menu, mView);
			SetupLayout();
			// Starts hidden so the panel sits off-screen with input disabled until Show is called.
			Hide(false);
		}

		public void SetupLayout()
		{
			mView.LegoAnchor(VerticalAnchor.TOP, FreemiumBarBtm, true);
			mView.LegoAnchor(HorizontalAnchor.RIGHT, 0f, true);
			mView.Shard.Anchor(VerticalAnchor.BOTTOM, 30f);
			mView.BuildBtn.Anchor(VerticalAnchor.BOTTOM, 20f);
			mView.FindBtn.Anchor(VerticalAnchor.BOTTOM, 20f);
		}

		/// <summary>
		/// Fits the background and tier list to the screen height; the default arguments let it be
		/// called directly as well as from StageResized.
		/// </summary>
		private void ResizePanelToScreen(object sender = null, EventArgs e = null)
		{
			float panelHeight = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
			mView.BG.ResizeHeight(panelHeight);
			// Room left under the list for the see-more button, the divider and a 24-pixel margin.
			float spaceBelowList = mView.SeeMoreBtn.Height + mView.ListEndDivider.Height + 24f;
			if (!mView.SeeMoreBtn.Checked)
			{
				// In the contracted state the shard bar and buttons sit at the bottom, so 85 more
				// pixels are reserved for them.
				spaceBelowList += 85f;
			}
			// For example, panelHeight 1000, list at Y 200 and 151 pixels below gives a list
			// height of 1000 - (200 + 151) = 649.
			float listHeight = panelHeight - (TiersList.Y + spaceBelowList);
			Rectangle outerBounds = TiersList.OuterBounds;
			// Falls back to the outer bounds while the inner list has no valid bounds yet.
			Rectangle innerBounds = (TiersList.List.InnerBounds.IsValid ? TiersList.List.InnerBounds : TiersList.OuterBounds);
			outerBounds.Height = listHeight;
			innerBounds.Height = listHeight;
			TiersList.OuterBounds = outerBounds;
			TiersList.List.InnerBounds = innerBounds;
			TiersList.ListPadding = new ListPadding(0f, 25f, 0f, 0f);
			Sprite mask = TiersList.GetMask();
			if (mask != null)
			{
				mask.Height = listHeight;
			}
			mView.ScrollBar.BG.Height = listHeight;
			// Called after the scroll-bar background height is set, because the bar height is
			// scaled from it.
			UpdateScrollBarHeight();
			// The divider and see-more button follow the new bottom edge of the list.
			mView.ListEndDivider.Y = TiersList.Y + TiersList.OuterBounds.Height;
			mView.SeeMoreBtn.Y = mView.ListEndDivider.Y + mView.ListEndDivider.Height;
		}

		private void InitButtons()
		{
			mView.FindBtn.TF.SetText(Localization.ENTRY.FIND_PAGES);
			// Build stays disabled until OnAsyncSetLoaded enables it.
			mView.BuildBtn.Disabled = true;
			// Each handler is removed before being added so a repeated call never leaves a double
			// subscription.
			mView.FindBtn.ButtonTap -= OnFindShardPressed;
			mView.FindBtn.ButtonTap += OnFindShardPressed;
			mView.BuildBtn.ButtonTap -= OnBuildButtonPressed;
			mView.BuildBtn.ButtonTap += OnBuildButtonPressed;
			mView.CloseBtn.ButtonTap -= OnCloseButtonPressed;
			mView.CloseBtn.ButtonTap += OnCloseButtonPressed;
			mView.SeeMoreBtn.OnStateChanged -= ToggleTiersExpansion;
			mView.SeeMoreBtn.OnStateChanged += ToggleTiersExpansion;
		}

		/// <summary>
		/// After delayMS, flies a 200 by 200 copy of the set icon from a global screen position to
		/// the ability shard slot over durationMS.
		/// </summary>
		public void AnimateInTile(Vector2 position, int durationMS, int delayMS)
		{
			// Stops any earlier pending timer so only the latest request animates.
			mTileTimer?.Stop();
			mTileTimer = new Timer((long)delayMS);
			mTileTimer.Tick += delegate
			{
				mTileTimer.Stop();
				// The item is looked up when the timer fires, so StoreId must already be set by
				// SetData by then.
				SetItem setItem = GameDatabase.Instance.TryGetSetItem(StoreId);
				if (setItem != null)
				{
					// The tween runs in panel coordinates, so the global start point is converted
					// first.
					Vector2 localPosition = mView.GlobalToLocal(position);
					AbilityIcon abilityIcon = new AbilityIcon
					{
						X = localPosition.X,
						Y = localPosition.Y,
						Width = 200f,
						Height = 200f
					};
					abilityIcon.Placeholder.SwapImage(setItem.GetFullIconImagePath(), MovieClipScaleMode.ConstrainAll);
					mView.AddChild(abilityIcon);
					// The real shard is hidden while the copy flies and shown again when the tween
					// completes.
					mView.AbilityShard.Alpha = 0f;
					mAnimationTween = TweenLite.To(abilityIcon, durationMS, new TweenLiteArgs
					{
						X = mView.AbilityShard.X,
						Y = mView.AbilityShard.Y,
						Width = mView.AbilityShard.Width,
						Height = mView.AbilityShard.Height,
						OnComplete = delegate
						{
							mView.AbilityShard.Alpha = 1f;
							mView.RemoveChild(abilityIcon);
						},
						Ease = Easing.Quadratic.EaseOut
					}, int.MinValue);
				}
			};
			mTileTimer.Start();
		}

		public override void SetData(string storeId)
		{
			StoreId = storeId;
			GameDatabase instance = GameDatabase.Instance;
			IReadOnlyDictionary<long, long> setShardTable = instance.SetShardTable;
			IReadOnlyDictionary<long, long> setRankUpCostTable = instance.SetRankUpCostTable;
			SetItem setItem = instance.TryGetSetItem(StoreId);
			// Only the set's first ability is shown.
			AbilityItem ability = ((setItem != null) ? setItem.Abilities.FirstOrDefault() : null);
			LogUtils.Assert(ability != null, "Unable to get ability info for set -> " + StoreId + ".");
			LegoSetData legoSetData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(StoreId);
			LogUtils.Assert(legoSetData != null, "Unable to get LegoSetData for " + StoreId + ".");
			if (legoSetData != null)
			{
				mView.AbilityTitleTF.SetText(ability.NameLoc);
				mView.AbilityTypeTF.SetText(ability.Type.ToString());
				MinifigUIUtils.SetRankOnStarStrip(mView.Stars, legoSetData.Rank);
				mView.AbilityShard.Placeholder.SwapImage(setItem.GetFullIconImagePath(), MovieClipScaleMode.ConstrainAll);
				mView.BuildBtn.Highlighted = true;
				// Max rank is reached when the rank reaches the shard table size or the ability's
				// rank count; for example, 3 ranks at rank 3 is max.
				bHasMaxRank = (setShardTable.Count <= legoSetData.Rank || ability.Ranks.Count <= legoSetData.Rank);
				long ownedShards = PlayerProfile.Instance.InventoryData.ItemCount(StoreId);
				// Costs are keyed by the next rank, so rank 1 reads key 2; at max rank both values
				// are zero and no lookup happens.
				long rankUpCost = (bHasMaxRank ? 0 : setRankUpCostTable[legoSetData.Rank + 1]);
				long requiredShards = (bHasMaxRank ? 0 : setShardTable[legoSetData.Rank + 1]);
				bHasEnoughShards = ownedShards >= requiredShards && requiredShards > 0;
				bool bHasCost = rankUpCost > 0;
				// Build and Find are mutually exclusive: Build needs enough shards, Find shows
				// only without them, and both hide at max rank.
				bool bCanUpgrade = bHasEnoughShards && !bHasMaxRank;
				mView.BuildBtn.Visible = bCanUpgrade;
				if (bCanUpgrade)
				{
					string fullImagePathWithStroke = instance.TryGetCurrencyItem("SoftCurrency")?.GetFullImagePathWithStroke();
					// An unbuilt set (rank 0) shows the build label; any higher rank shows the
					// rank-up label.
					string label = ((legoSetData.Rank > 0) ? Localization.ENTRY.RANK_UP : Localization.ENTRY.BUTTON_BUILD_SET);
					string costText;
					// The cost text stays null when the application, world or localization is
					// unavailable.
					if (GameApplication.Instance == null)
					{
						costText = null;
					}
					else
					{
						World world = GameApplication.Instance.World;
						costText = ((world == null) ? null : world.GetLocalization()?.FormatNumber(rankUpCost));
					}
					// With a cost, the label moves to the upper text field and the cost line holds
					// a currency icon plus the formatted amount; without one, the label is
					// centered.
					mView.BuildBtn.CenteredTF.SetText(bHasCost ? string.Empty : label);
					mView.BuildBtn.TF.SetText(bHasCost ? label : string.Empty);
					mView.BuildBtn.CostTF.SetText(bHasCost ? ("<img style=\"vertical-align:top;\" src=\"" + fullImagePathWithStroke + "\" width=\"45\", height=\"53\"> " + costText) : string.Empty);
					// The store id rides on the button and is read back in OnBuildButtonPressed.
					mView.BuildBtn.Data = StoreId;
				}
				mView.FindBtn.Visible = !bHasEnoughShards && !bHasMaxRank;
				ShardDataContainer shard = mView.Shard;
				if (!bHasMaxRank)
				{
					shard.ShardPlaceholder.SwapImage(setItem.GetFullShardImagePath(), MovieClipScaleMode.ConstrainAll);
					MinifigUIUtils.SetShardProgress(ownedShards, requiredShards, shard.ShardProgress, shard.ShardsTF, shard.ShardProgress.Complete, shard.ShardProgress.fillbar);
					shard.Visible = true;
				}
				else
				{
					shard.Visible = false;
				}
				// Resets the see-more checkbox to unchecked before the tier list is rebuilt in its
				// contracted form.
				mView.SeeMoreBtn.SetCheckState(false, true);
				SetTiersListData(ability, legoSetData.Rank);
			}
			// Runs even without profile data, using rank 0, which just clears the effect row.
			SetStatusEffects(ability, legoSetData?.Rank ?? 0);
		}

		/// <summary>
		/// Enables the Build button disabled in InitButtons and plays its shine only when an
		/// upgrade is possible.
		/// </summary>
		public void OnAsyncSetLoaded()
		{
			mView.BuildBtn.Disabled = false;
			if (bHasEnoughShards && !bHasMaxRank)
			{
				mView.BuildBtn.PlayShineAnimation(180);
			}
		}

		/// <summary>
		/// Shows one icon per distinct status effect, in order of first appearance across the
		/// ranks; an icon is unlocked when rank exceeds the index of the rank where it first
		/// appears, so at rank 2 effects first seen in ranks 0 and 1 are unlocked and later ones
		/// locked.
		/// </summary>
		private void SetStatusEffects(AbilityItem ability, int rank)
		{
			List<StatusEffectType> shownEffectTypes = new List<StatusEffectType>();
			mView.Effects.RemoveAllChildren();
			// At rank 0 the effect row is left empty.
			if (rank == 0)
			{
				return;
			}
			for (int i = 0; i < ability.Ranks.Count; i++)
			{
				AbilityRank abilityRank = ability.Ranks[i];
				foreach (StatusEffectType statusEffectType in abilityRank.StatusEffectTypes)
				{
					if (shownEffectTypes.Contains(statusEffectType))
					{
						continue;
					}
					shownEffectTypes.Add(statusEffectType);
					StatusEffectItem statusEffectItem = new StatusEffectItem();
					StatusEffectComponent statusEffectComponent = null;
					StatusEffectManager.Instance?.Effects.TryGetValue(statusEffectType, out statusEffectComponent);
					LogUtils.Assert(statusEffectComponent != null, $"Cannot find status effect {statusEffectType} in StatusEffectManager.");
					if (statusEffectComponent != null)
					{
						string iconName = statusEffectComponent?.UISettings.IconName;
						statusEffectItem.Icon.SwapImage(iconName, MovieClipScaleMode.ConstrainAll);
						statusEffectItem.GotoAndStop((rank > i) ? kFrameLabelUnlocked : kFrameLabelLocked);
						// Each icon is placed at the container's current width, laying the icons
						// out left to right.
						statusEffectItem.X = ((mView.Effects.NumChildren > 0) ? mView.Effects.Width : 0f);
						mView.Effects.AddChild(statusEffectItem);
					}
				}
			}
		}

		private void UpdateScrollBarPosition(float percentage)
		{
			ScrollBar scrollBar = mView.ScrollBar;
			// Maps 0 to 1 onto the track: a 600-pixel background with a 150-pixel bar at 0.5 puts
			// the bar 225 pixels below the track top.
			scrollBar.Bar.Y = scrollBar.BG.Y + (scrollBar.BG.Height - scrollBar.Bar.Height) * percentage;
		}

		private void UpdateScrollBarHeight()
		{
			ScrollBar scrollBar = mView.ScrollBar;
			// The ratio uses whichever list matches the current expand state.
			List<AbilityRank> list = (mView.SeeMoreBtn.Checked ? mAllTiersListData : mCurrentTiersListData);
			if (list == null || list.Count == 0)
			{
				scrollBar.Visible = false;
				return;
			}
			// Share of rows on screen, e.g. 4 displayed of 10 gives 0.4, clamped to at most 1.
			float itemShare = GameMath.Clamp01((float)TiersList.GetDisplayedItems().GetCount() / (float)list.Count);
			// Share of the rows' aligned pixel height that fits in the list's visible height.
			float pixelShare = TiersList.OuterBounds.Height / TiersList.GetDisplayedItems().GetAlignmentBounds().Height;
			// The smaller share sizes the bar, so it never suggests more content is visible than
			// really is.
			scrollBar.Bar.ResizeHeight(GameMath.Min(itemShare, pixelShare) * scrollBar.BG.Height);
			// The bar shows only when not every row fits or the content is taller than the list.
			scrollBar.Visible = !(float.IsNaN(itemShare) || itemShare == 1f) || pixelShare < 1f;
		}

		private void OnTierListScroll(CSScrollEventArgs obj)
		{
			// A new scroll cancels any pending fade and shows the bar fully.
			TweenMax.KillAllByTag(kScrollTag);
			mView.ScrollBar.Alpha = 1f;
			UpdateScrollBarPosition(obj.Percent);
		}

		private void OnTierListIdle()
		{
			TweenMax.KillAllByTag(kScrollTag);
			// Once scrolling stops, the bar waits 500 ms and then fades out over 500 ms.
			TweenLite.To(mView.ScrollBar, 500, new TweenLiteArgs
			{
				Delay = 500,
				Alpha = 0f
			}, kScrollTag);
		}

		/// <summary>
		/// Raises OnUpgradeRequested first, then reloads SetData so the panel shows the new rank,
		/// then raises the update event.
		/// </summary>
		private void OnBuildButtonPressed(object sender, EventArgs e)
		{
			BuildButton button = (BuildButton)sender;
			string storeId = button.Data.ToString();
			GameSoundManager.Instance.PlaySound("play_menu_select");
			this.OnUpgradeRequested?.Invoke(storeId);
			SetData(storeId);
			RaiseUpdateEvent();
		}

		private void OnCloseButtonPressed(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_close");
			RaiseCloseEvent();
		}

		public override void Hide(bool animate, Action callback = null)
		{
			// Cancels a running slide so Show and Hide never animate against each other.
			mAnimationTween?.Kill();
			Rectangle localViewport = UIRootNode.Instance.LocalViewport;
			float freemiumBarHeight = 0f;
			if (FreemiumBarController.Instance != null)
			{
				freemiumBarHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
				localViewport.Height -= freemiumBarHeight;
			}
			// The hidden position is the viewport width, just past the right edge.
			float width = localViewport.Width;
			if (animate)
			{
				mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs
				{
					X = width,
					Alpha = 0f,
					OnComplete = delegate
					{
						callback?.Invoke();
					}
				});
			}
			else
			{
				mView.X = width;
				mView.Alpha = 0f;
				callback?.Invoke();
			}
			// Input is disabled at once, even while the slide-out is still running.
			mView.MouseEnabled = false;
			mView.MouseChildren = false;
			IsVisible = false;
			// While hidden the panel no longer refits on stage resize.
			mView.Stage.StageResized -= ResizePanelToScreen;
		}

		public override void Show(bool animate, Action callback = null)
		{
			mAnimationTween?.Kill();
			Rectangle localViewport = UIRootNode.Instance.LocalViewport;
			float freemiumBarHeight = 0f;
			if (FreemiumBarController.Instance != null)
			{
				freemiumBarHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
				localViewport.Height -= freemiumBarHeight;
			}
			// The resting X aligns the background's right edge with the viewport edge, minus the
			// right safe-area inset.
			float restingX = localViewport.Width - mView.BG.Width - LayoutUtils.GetInsets().Right;
			if (animate)
			{
				// Snaps to the hidden state first so the slide always starts off-screen at alpha
				// 0; this also unsubscribes the resize handler, which is re-added below.
				Hide(false);
				mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs
				{
					X = restingX,
					Alpha = 1f,
					OnComplete = delegate
					{
						callback?.Invoke();
					}
				});
			}
			else
			{
				mView.X = restingX;
				mView.Alpha = 1f;
				callback?.Invoke();
			}
			mView.MouseEnabled = true;
			mView.MouseChildren = true;
			IsVisible = true;
			mView.Stage.StageResized += ResizePanelToScreen;
			// Fits the panel to the current screen once, since no resize event may follow.
			ResizePanelToScreen();
		}

		private void InitTiersList()
		{
			if (TiersList != null)
			{
				// Rows are AbilityTierListItem instances stacked vertically; OnTierListItemSet
				// fills each row when it is bound to a data index.
				TiersList.Init(typeof(AbilityTierListItem), new VerticalLayout());
				TiersList.OnItemSet += OnTierListItemSet;
				TiersList.OnScroll += OnTierListScroll;
				TiersList.OnIdle += OnTierListIdle;
			}
		}

		/// <summary>
		/// For example, rank 2 with 4 tiers gives Ranks[1] and Ranks[2]; rank 0 gives only
		/// Ranks[0]; at max rank only the last tier is added.
		/// </summary>
		protected void SetTiersListData(AbilityItem ability, int rank)
		{
			AbilityRank = rank;
			mAllTiersListData = ability.Ranks;
			mCurrentTiersListData = new List<AbilityRank>();
			if (AbilityRank > 0 && ability.Ranks.Count >= AbilityRank)
			{
				mCurrentTiersListData.Add(ability.Ranks[AbilityRank - 1]);
			}
			if (ability.Ranks.Count > AbilityRank && ability.Ranks.Count > AbilityRank)
			{
				mCurrentTiersListData.Add(ability.Ranks[AbilityRank]);
			}
			ContractTiersList();
		}

		protected void OnTierListItemSet(MovieClip sender, int index)
		{
			AbilityTierListItem item = sender as AbilityTierListItem;
			if (mView.SeeMoreBtn.Checked)
			{
				SetExpandedTiersList(item, index);
			}
			else
			{
				SetContractedTiersList(item, index);
			}
			// The see-more button is hidden until the set has been built.
			mView.SeeMoreBtn.Visible = AbilityRank > 0;
		}

		/// <summary>
		/// Row AbilityRank is the next-level row; earlier rows map to tiers directly and later rows
		/// shift back by one, so rank 2 of 4 tiers gives rows tier 1, tier 2, next-level, tier 3,
		/// tier 4.
		/// </summary>
		private void SetExpandedTiersList(AbilityTierListItem item, int index)
		{
			if (index == AbilityRank)
			{
				SetNextLevelItemData(item);
				return;
			}
			int tierIndex = ((index < AbilityRank) ? index : (index - 1));
			int tierNumber = tierIndex + 1;
			AbilityRank tier = mAllTiersListData[tierIndex];
			SetTierEffectItemData(item, tier.DescriptionLoc, tierNumber);
		}

		/// <summary>
		/// Row 0 shows the current tier's description, row 1 the next-level header, and row 2 the
		/// following tier; at rank 2 that is Ranks[1], the header, then Ranks[2] numbered 3.
		/// </summary>
		private void SetContractedTiersList(AbilityTierListItem item, int index)
		{
			if (index == 0)
			{
				AbilityRank tier = mCurrentTiersListData[index];
				SetCurrentEffectItemData(item, tier.DescriptionLoc);
			}
			else if (index == 1)
			{
				SetNextLevelItemData(item);
			}
			else
			{
				AbilityRank tier = mCurrentTiersListData[index - 1];
				int tierNumber = mAllTiersListData.IndexOf(tier) + 1;
				SetTierEffectItemData(item, tier.PreviousLoc, tierNumber);
			}
		}

		private void SetCurrentEffectItemData(AbilityTierListItem item, string description)
		{
			item.GotoAndStop(kFrameLabelDescription);
			item.DescriptionTF.AntiSpillType = AntiSpillType.WordWrap;
			item.DescriptionTF.SetText(description);
		}

		private void SetTierEffectItemData(AbilityTierListItem item, string description, int abilityIndex)
		{
			// A tier is unlocked when its 1-based number is at most the rank, and only the tier
			// equal to the rank gets the current tag.
			bool bIsUnlocked = AbilityRank >= abilityIndex;
			item.GotoAndStop(bIsUnlocked ? kFrameLabelTierUnlocked : kFrameLabelTierLocked);
			item.DescriptionTF.AntiSpillType = AntiSpillType.WordWrap;
			item.DescriptionTF.SetText(description);
			if (bIsUnlocked)
			{
				item.Current.TF.SetText(Localization.ENTRY.TAG_CURRENT);
				item.Current.Visible = (abilityIndex == AbilityRank);
			}
			MinifigUIUtils.SetRankOnStarStrip(bIsUnlocked ? item.Stars : item.StarsLocked, abilityIndex);
		}

		private void SetNextLevelItemData(AbilityTierListItem item)
		{
			item.GotoAndStop(kFrameLabelNextLevel);
			item.NextRankTF.SetText(Localization.ENTRY.NEXT_RANK_TITLE);
		}

		protected void ToggleTiersExpansion(SwfCheckBox sender, bool state)
		{
			if (state)
			{
				ExpandTiersList();
			}
			else
			{
				ContractTiersList();
			}
			// Refits afterwards because the space reserved below the list depends on the checkbox
			// state.
			ResizePanelToScreen();
		}

		protected void ExpandTiersList()
		{
			OnPanelStateChanged(true);
			if (TiersList != null)
			{
				// One extra row is reserved for the next-level header.
				TiersList.DataLength = mAllTiersListData.Count + 1;
			}
			if (mView.SeeMoreBtn != null)
			{
				mView.SeeMoreBtn.Y = mView.ListEndDivider.Y + mView.ListEndDivider.Height;
			}
		}

		protected void ContractTiersList()
		{
			OnPanelStateChanged(false);
			if (TiersList != null)
			{
				TiersList.DataLength = mCurrentTiersListData.Count + 1;
				if (mView.SeeMoreBtn != null)
				{
					// The see-more button is placed 10 pixels below the last bound row, when that
					// row is on screen.
					DisplayObject lastItem = TiersList.List.GetItemByDataIndex(TiersList.DataLength - 1);
					if (lastItem != null)
					{
						mView.SeeMoreBtn.Y = TiersList.Y + lastItem.Y + lastItem.Height + 10f;
					}
				}
			}
		}

		/// <summary>
		/// While expanded, the shard bar and both buttons hide; contracting restores the same rules
		/// SetData uses.
		/// </summary>
		protected void OnPanelStateChanged(bool isExpanded)
		{
			mView.Shard.Visible = (!isExpanded && !bHasMaxRank);
			mView.BuildBtn.Visible = (!isExpanded && bHasEnoughShards && !bHasMaxRank);
			mView.FindBtn.Visible = (!isExpanded && !bHasEnoughShards && !bHasMaxRank);
		}

		/// <summary>
		/// Switches to the resource-finder state for this set and records the tracking event; does
		/// nothing without a state manager.
		/// </summary>
		private void OnFindShardPressed(object sender, EventArgs e)
		{
			GameStateManager instance = GameStateManager.Instance;
			if (instance != null)
			{
				instance.GoToState(new GSResourceFinder(StoreId));
				TrackingEventHelper.CreateFindFeatureAccessed(TRACKING_SCREEN.TRACKING_SCREEN_SET_DETAILS);
			}
		}

		/// <summary>
		/// Stops the tween, drops the resize handler and detaches the view from the menu layer.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			mAnimationTween?.Kill();
			mView.Stage.StageResized -= ResizePanelToScreen;
			UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mView);
		}
	}
}
