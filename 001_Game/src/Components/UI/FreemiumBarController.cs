/*
 * Drives the top HUD bar: a right-aligned row of currency and energy counters inside the view,
 * plus a back module (back button, title, subtitle) and a player module (name, level bar, social
 * and news buttons) placed on the OverHud layer. TransitionTo is the main entry: it fades out the
 * current children, then rebuilds title, state and counters in the fade's completion callback and
 * fades them back in. Each counter is a nested element controller that creates its own clip,
 * follows PlayerProfile inventory changes and unhooks in Destroy, while mVisibleElements owns them
 * and PositionElements lays them out. OnSetupView must run before the rest; most public methods
 * return early while mView is null, and Despawn undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;
using Ixtarex.Engine;
using static Ixtarex.Engine.MainLoop;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;

using UserInterface;

using Game.Components.Notifications;
using Game.Components.Profile;
using Game.Utils;

using SwfInterface;
using SwfInterface.FreemiumBar;

using Localization = Game.Localization.ENTRY;

namespace Game.Components.UI
{
	/// <summary>
	/// OnInit spawns the controller, and OnDestroy unhooks the orientation handler before
	/// despawning; the view arrives through OnSetupView as an SwfFreemiumBarHudView.
	/// </summary>
	[AssociatedView(typeof(SwfFreemiumBarHudView))]
	public class FreemiumBarController : HudController, IManageableLifetime
	{
		/// <summary>
		/// Base for one counter slot in the bar. It owns a single DisplayObject added to View, and
		/// Type serves as the key that AddElement and RemoveElement use so each type appears at
		/// most once.
		/// </summary>
		private abstract class FreemiumBarElementController
		{
			public SwfFreemiumBarHudView View { get; private set; }
			public FreemiumBarElementType Type { get; internal set; }
			public DisplayObject Element { get; internal set; }

			public FreemiumBarElementController(SwfFreemiumBarHudView view)
			{
				View = view;
			}

			/// <summary>
			/// Detaches the clip from its parent before disposing it and then nulls it, so a second
			/// call does nothing. Subclasses unsubscribe their profile handlers first and then call
			/// this.
			/// </summary>
			public virtual void Destroy()
			{
				if(Element != null)
				{
					Element.Parent.RemoveChild(Element);
					Element.Dispose();
					Element = null;
				}
			}

			internal void SetupElement(Type elementType)
			{
				// The "as" cast leaves Element null if the created type is not a DisplayObject.
				Element = SuperActivator.CreateInstance(elementType) as DisplayObject;
				View.AddChild(Element);
			}

			/// <summary>
			/// Refills the displayed value from the profile. AddElement calls it right after
			/// construction because the inventory events only report later changes.
			/// </summary>
			public abstract void ForceUpdate();
		}

		/// <summary>
		/// Every concrete counter uses the StandardCurrencyBar clip. It is created here in the base
		/// constructor, before the subclass constructor body sets Type and the store id.
		/// </summary>
		private abstract class StandardElementController : FreemiumBarElementController
		{
			private string mStoreId;

			public StandardElementController(SwfFreemiumBarHudView view) : base(view)
			{
				SetupElement(typeof(StandardCurrencyBar));
			}

			/// <summary>
			/// Stores the id read later by the tap handlers and swaps the icon to that currency's
			/// image. Handlers are removed before being added, so repeated calls don't stack taps.
			/// The plus icon starts hidden and unhooked, and is enabled only for SoftCurrency,
			/// HardCurrency, BinEnergy and Energy once the FreemiumBarPurchaseEnabled flagged event
			/// is complete.
			/// </summary>
			public void SetBarType(string storeId)
			{
				mStoreId = storeId;

				StandardCurrencyBar bar = Element as StandardCurrencyBar;
				CurrencyPlaceholder placeholder = bar.Placeholder;

				CurrencyItem item = GameDatabase.Instance.TryGetCurrencyItem(storeId);
				placeholder.SwapImage(item.GetFullImagePathWithStroke(), UIUtils.MovieClipScaleMode.ConstrainAll);

				bar.TF.MouseEnabled = false;
				bar.TouchLayer.TouchTap -= OnTapped;
				bar.TouchLayer.TouchTap += OnTapped;
				bar.PlusIcon.ButtonTap -= OnPlusIconTapped;
				bar.PlusIcon.Visible = false;

				if ((storeId == "SoftCurrency" || storeId == "HardCurrency" || storeId == "BinEnergy" || storeId == "Energy") && PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.FreemiumBarPurchaseEnabled))
				{
					bar.PlusIcon.ButtonTap += OnPlusIconTapped;
					bar.PlusIcon.Visible = true;
				}
			}

			/// <summary>
			/// A tap anywhere on the touch layer queues a description popup for the stored id.
			/// </summary>
			private void OnTapped(object sender, TouchEventArgs touchEvent)
			{
				new ItemDescriptionPopupController(mStoreId).PushQueued();
			}

			/// <summary>
			/// Routes by store id: hard currencies open the gems store, soft currency opens
			/// bundles, and energy ids open a purchase popup. Any other id does nothing.
			/// </summary>
			private void OnPlusIconTapped(object sender, EventArgs e)
			{
				switch(mStoreId)
				{
					case "PaidHardCurrency":
					case "HardCurrency":
						RedirectToStore(StoreType.Gems);
						break;
					case "SoftCurrency":
						RedirectToStore(StoreType.Bundles);
						break;
					case "BinEnergy":
					case "Energy":
						InsufficientEnergyPopupController popup = new InsufficientEnergyPopupController(mStoreId);
						popup.SetText(Localization.ENTRY.ENERGY_PURCHASE_TITLE);
						// The lambdas read the mStoreId field when they run, not when they are
						// attached.
						popup.OnBuy += () => EnergyUtils.TryPurchaseExtraEnergy(mStoreId, TRACKING_SCREEN.TRACKING_SCREEN_FREEMIUM_BAR);
						popup.OnCancel += () => TrackingEventHelper.CreateEnergyRefreshedEvent(TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_FREEMIUM_BAR, mStoreId, false);
						popup.PushQueued();
						break;
				}
			}

			private void RedirectToStore(StoreType type)
			{
				// Reuses a GSStore state the manager already has, otherwise moves to a new one;
				// the null-conditional skips choosing a category if neither gives a state.
				GSStore state = GameStateManager.Instance.GetState<GSStore>() ?? GameStateManager.Instance.GoToState(new GSStore());
				state?.GotoCategory(type);
			}

			/// <summary>
			/// Writes the bare number. Energy bars instead write "current/max" through their own
			/// ForceUpdate and event handler.
			/// </summary>
			public void SetValue(long value)
			{
				StandardCurrencyBar bar = Element as StandardCurrencyBar;
				bar.TF.SetText(value.ToString());
			}
		}

		/// <summary>
		/// Energy counter. The element type picks the inventory id: EventEnergy takes the first
		/// campaign from GetEventListData(false) whose EnergyUsed is not "Energy", and falls back
		/// to "Energy" when there is none. Unknown types also use "Energy".
		/// </summary>
		private class EnergyElementController : StandardElementController
		{
			private string UsedEnergyId;

			public EnergyElementController(SwfFreemiumBarHudView view, FreemiumBarElementType type) : base(view)
			{
				Type = type;

				PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;

				switch(type)
				{
					case FreemiumBarElementType.Energy:
						UsedEnergyId = "Energy";
						break;
					case FreemiumBarElementType.BinEnergy:
						UsedEnergyId = "BinEnergy";
						break;
					case FreemiumBarElementType.EventEnergy:
						List<EventCampaignData> list = CampaignManagerComponent.Instance.GetEventListData(false);

						EventCampaignData energyevent = list.Where(e => e.Campaign.EnergyUsed != "Energy").FirstOrDefault();
						UsedEnergyId = energyevent != null ? energyevent.Campaign.EnergyUsed : "Energy";
						break;
					default:
						UsedEnergyId = "Energy";
						break;
				}

				SetBarType(UsedEnergyId);
			}

			/// <summary>
			/// Shows value and maximum, with only the value wrapped in a font colour tag; for
			/// example, 12 of 50 renders as a coloured "12" followed by "/50".
			/// </summary>
			public override void ForceUpdate()
			{
				StandardCurrencyBar bar = Element as StandardCurrencyBar;

				var energyValue = PlayerProfile.Instance.InventoryData.ItemCount(UsedEnergyId);
				var maxEnergy = PlayerProfile.Instance.InventoryData.GetMaxEnergy();
				bar.TF.SetText($"<font color='#ffcd03'>{energyValue}</font>/{maxEnergy}");
			}

			public override void Destroy()
			{
				PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
				base.Destroy();
			}

			/// <summary>
			/// Uses the event's new value for the current count but rereads the maximum from the
			/// profile, since the event carries only the one item's value.
			/// </summary>
			private void OnInventoryChanged(string storeId, long previous, long current)
			{
				if(storeId == UsedEnergyId)
				{
					StandardCurrencyBar bar = Element as StandardCurrencyBar;
					var maxEnergy = PlayerProfile.Instance.InventoryData.GetMaxEnergy();
					bar.TF.SetText($"<font color='#ffcd03'>{current}</font>/{maxEnergy}");
				}
			}
		}

		/// <summary>
		/// Counter for the non-premium currencies. Each supported type maps to a store id of the
		/// same name, and any other type falls back to "SoftCurrency".
		/// </summary>
		private class SoftCurrencyElementController : StandardElementController
		{
			private string CurrencyStoreId;

			public SoftCurrencyElementController(SwfFreemiumBarHudView view, FreemiumBarElementType type) : base(view)
			{
				Type = type;
				PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;

				switch (Type)
				{
					case FreemiumBarElementType.SoftCurrency:
						CurrencyStoreId = "SoftCurrency";
						break;
					case FreemiumBarElementType.PvPCurrency:
						CurrencyStoreId = "PvPCurrency";
						break;
					case FreemiumBarElementType.GuildCurrency:
						CurrencyStoreId = "GuildCurrency";
						break;
					case FreemiumBarElementType.BinCurrency:
						CurrencyStoreId = "BinCurrency";
						break;
					default:
						CurrencyStoreId = "SoftCurrency";
						break;
				}

				SetBarType(CurrencyStoreId);
			}

			private void OnInventoryChanged(string storeId, long previous, long current)
			{
				if(storeId == CurrencyStoreId)
				{
					SetValue(current);
				}
			}

			public override void ForceUpdate()
			{
				SetValue(PlayerProfile.Instance.InventoryData.ItemCount(CurrencyStoreId));
			}

			public override void Destroy()
			{
				PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
				base.Destroy();
			}
		}

		private class HardCurrencyElementController : StandardElementController
		{
			public HardCurrencyElementController(SwfFreemiumBarHudView view) : base(view)
			{
				Type = FreemiumBarElementType.HardCurrency;

				PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;
				SetBarType("HardCurrency");
			}

			/// <summary>
			/// Refreshes when either HardCurrency or PaidHardCurrency changes, but always shows the
			/// "HardCurrency" item count read from the profile rather than the event's value.
			/// </summary>
			private void OnInventoryChanged(string storeId, long previous, long current)
			{
				if (storeId == "HardCurrency" || storeId == "PaidHardCurrency")
				{
					SetValue(PlayerProfile.Instance.InventoryData.ItemCount("HardCurrency"));
				}
			}

			public override void ForceUpdate()
			{
				SetValue(PlayerProfile.Instance.InventoryData.ItemCount("HardCurrency"));
			}

			public override void Destroy()
			{
				PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
				base.Destroy();
			}
		}

		/// <summary>
		/// Treats "BrickSeparator" as a currency store id and shows its inventory count in a
		/// standard bar.
		/// </summary>
		private class SeparatorCurrencyElementController : StandardElementController
		{
			public SeparatorCurrencyElementController(SwfFreemiumBarHudView view) : base(view)
			{
				Type = FreemiumBarElementType.Separator;

				PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;
				SetBarType("BrickSeparator");
			}

			private void OnInventoryChanged(string storeId, long previous, long current)
			{
				if (storeId == "BrickSeparator")
				{
					SetValue(current);
				}
			}

			public override void ForceUpdate()
			{
				SetValue(PlayerProfile.Instance.InventoryData.ItemCount("BrickSeparator"));
			}

			public override void Destroy()
			{
				PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
				base.Destroy();
			}
		}

		/// <summary>
		/// Stagger step, fade-in duration and fade-out duration passed to the tweens. The tag marks
		/// every bar tween so that KillAllByTag can cancel them as a group.
		/// </summary>
		private const int kDelayMS = 15;
		private const int kAnimateInTime = 250;
		private const int kAnimateOutTime = 100;
		private const int kTweenTag = 1234;

		/// <summary>
		/// Notification types counted for the home button badge, minus whatever ignore list
		/// UpdateHomeButtonNotification receives.
		/// </summary>
		private static readonly List<NotificationType> kDefaultNotificationsToCheck = new List<NotificationType>()
		{
			NotificationType.NewsUpdated,
			NotificationType.MinifigRankUpReady,
			NotificationType.MinifigGearTierUpReady,
			NotificationType.SetRankUpReady,
			NotificationType.ActivitiesUpdated,
			NotificationType.FreeGachaReady,
			NotificationType.EventAvailable,
		};

		/// <summary>
		/// Returns null when the "UI Controllers" node or its FreemiumBarControllerComponent is
		/// absent.
		/// </summary>
		public static FreemiumBarController Instance => GameApplication.Instance.World.Root.GetChildByName("UI Controllers", false)?.GetComponent<FreemiumBarControllerComponent>()?.Controller;
		/// <summary>
		/// None means hidden. TransitionTo uses it to choose between an immediate rebuild and
		/// fading out first.
		/// </summary>
		public FreemiumBarVisualState CurrentState { get; private set; } = FreemiumBarVisualState.Standard;

		/// <summary>
		/// ViewButtonDimensions starts at the view's height and is as tall as the home button, so
		/// BottomBound equals the home button's height.
		/// </summary>
		public float BottomBound => ViewButtonDimensions.Height;
		public Rectangle ViewDimensions => new Rectangle(mView.X, mView.Y, mView.Width, mView.Height);
		public Rectangle ViewButtonDimensions => new Rectangle(mView.X, mView.Height, mView.Width, mView.HomeBtn.Height);

		public BackButton BackBtn => BackModule?.Elements?.BackBtn;
		public HomeButton HomeBtn => mView?.HomeBtn;
		public SettingsButton SettingsBtn => mView?.SettingsBtn;
		public SocialButton SocialBtn => PlayerModule?.SocialBtn;
		public NewsButton NewsBtn => PlayerModule?.NewsBtn;
		public PlayerElement PlayerModule { get; private set; }
		public BackModule BackModule { get; private set; }

		/// <summary>
		/// Kept in insertion order; PositionElements puts the last entry at the far right.
		/// </summary>
		private List<FreemiumBarElementController> mVisibleElements = new List<FreemiumBarElementController>();
		private Vector2 mDefaultTitlePosition = Vector2.Zero;
		/// <summary>
		/// The last ignore list passed to UpdateHomeButtonNotification, reapplied by
		/// RefreshHomeButtonNotification when notifications change. A TransitionTo call resets it
		/// to empty.
		/// </summary>
		private NotificationType[] IgnoredNotifications = new NotificationType[0];

		private SwfFreemiumBarHudView mView;

		#region Public

		/// <summary>
		/// Cancels bar tweens by tag, clears everything and switches to None, which hides the view
		/// and both modules without animating.
		/// </summary>
		public void Hide()
		{
			UserInterface.TweenMax.KillAllByTag(kTweenTag);
			RemoveAllElements();

			SetTitle(string.Empty);
			SetSubTitle(string.Empty);
			SetState(FreemiumBarVisualState.None);
		}

		public void TransitionTo(FreemiumBarVisualState state, params FreemiumBarElementType[] elements)
		{
			TransitionTo(string.Empty, string.Empty, state, null, elements);
		}
		
		public void TransitionTo(string title, FreemiumBarVisualState state, params FreemiumBarElementType[] elements)
		{
			TransitionTo(title, string.Empty, state, null, elements);
		}

		/// <summary>
		/// When the bar is hidden (None), it rebuilds at once and fades in. Otherwise it fades out,
		/// then rebuilds inside the fade-out callback; if the target is None it stays hidden and
		/// the callback is never invoked. When the old and new states match, the back and home
		/// buttons are excluded from the fade.
		/// </summary>
		public void TransitionTo(string title, string subtitle = "", FreemiumBarVisualState state = FreemiumBarVisualState.Standard, TweenDelegate callback = null, params FreemiumBarElementType[] elements)
		{
			if(mView == null)
			{
				return;
			}

			UpdateHomeButtonNotification(state);

			if(CurrentState == FreemiumBarVisualState.None)
			{
				// Here prevState is always None, so the buttons are kept only when the target is
				// also None.
				FreemiumBarVisualState prevState = CurrentState;

				RemoveAllElements();

				SetTitle(title);
				SetSubTitle(subtitle);
				SetState(state);
				AddElements(elements);

				AnimateIn(callback, prevState == state);
			}
			else
			{
				AnimateOut((x, y) =>
				{
					FreemiumBarVisualState prevState = CurrentState;

					RemoveAllElements();

					SetTitle(title);
					SetSubTitle(subtitle);
					SetState(state);
					AddElements(elements);

					if(state != FreemiumBarVisualState.None) //If the next state is none, do nothing
					{
						AnimateIn(callback, prevState == state);
					}
				}, CurrentState == state);
			}
		}

		public void OnInit()
		{
			Spawn();
		}

		/// <summary>
		/// The orientation hook is registered in OnSetupView, so it is removed here before Despawn.
		/// </summary>
		public void OnDestroy()
		{
			LegoSWFComponent legoSWFComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
			legoSWFComponent.OnOrientationChanged -= UpdateOrientation;

			Despawn();
		}

		/// <summary>
		/// Reverses OnSetupView: it unhooks title, visibility, profile and notification handlers
		/// and removes both modules from the OverHud layer. Nulling mView makes the guarded public
		/// methods no-ops afterwards. It dereferences BackModule, so it expects the view to have
		/// been set up.
		/// </summary>
		public override bool Despawn()
		{
			BackModule.Elements.TitleTF.TextChanged -= BackTitleChanged;

			BackModule.Elements.SubTitleTF.TextChanged -= BackTitleChanged;

			UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, BackModule);
			UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, PlayerModule);

			mView = null;
			BackModule = null;
			PlayerModule = null;

			OnVisiblilityChanged -= VisibilityChanged;

			PlayerProfile profile = PlayerProfile.Instance;
			NotificationManager notificationManager = NotificationManager.Instance;

			profile.ProfileFieldChangedEvent -= OnProfileDataChanged;
			notificationManager.NotificationChanged -= OnNotificationChangedEvent;

			return base.Despawn();
		}

		[Obsolete("Should use TransitionTo instead.")]
		public void AddElements(params FreemiumBarElementType[] elements)
		{
			elements.ForEach(x => AddElement(x));
		}

		[Obsolete("Should use TransitionTo instead.")]
		public void AddElement(FreemiumBarElementType element)
		{
			if(mVisibleElements.Exists(x => x.Type == element) == false)
			{
				FreemiumBarElementController controller = GenerateElementController(element);
				controller.ForceUpdate();
				mVisibleElements.Add(controller);

				PositionElements();
			}
		}

		/// <summary>
		/// Destroys the first controller of that type (unsubscribing and detaching its clip), drops
		/// it from the list and closes the gap by repositioning.
		/// </summary>
		public void RemoveElement(FreemiumBarElementType element)
		{
			if(mView == null)
			{
				return;
			}

			if(mVisibleElements.Exists(x => x.Type == element))
			{
				FreemiumBarElementController controller = mVisibleElements.Find(x => x.Type == element);
				controller.Destroy();

				mVisibleElements.Remove(controller);

				PositionElements();
			}
		}

		public void RemoveAllElements()
		{
			if(mView == null)
			{
				return;
			}

			// Each pass removes the current first entry, so the loop ends when the list is empty.
			while (mVisibleElements.Count > 0)
			{
				RemoveElement(mVisibleElements[0].Type);
			}
		}

		/// <summary>
		/// Returns the clip of the first visible counter of that type, or null if none is shown.
		/// </summary>
		public DisplayObject GetUIElement(FreemiumBarElementType elementType)
		{
			FreemiumBarElementController element = null;

			IEnumerable<FreemiumBarElementController> bars = mVisibleElements.Where(bar => bar.Type == elementType);
			if(bars != null && bars.Any())
			{
				element = bars.First();
			}

			return element?.Element;
		}

		/// <summary>
		/// Resets to an empty Standard bar without any animation.
		/// </summary>
		public void Clear()
		{
			if(mView == null)
			{
				return;
			}

			SetTitle(string.Empty);
			SetSubTitle(string.Empty);
			RemoveAllElements();
			SetState(FreemiumBarVisualState.Standard);
		}

		/// <summary>
		/// Forces single-line, resize anti-spill text. If the text still wraps, the width is
		/// multiplied by the line count; for example, 2 lines at width 200 become 400. Setting text
		/// fires TextChanged, which resizes the backer through BackTitleChanged. Extra arguments go
		/// to SetText.
		/// </summary>
		public void SetTitle(string text, params object[] param)
		{
			if (BackModule == null)
			{
				return;
			}

			BackModule.Elements.TitleTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_RESIZE;
			BackModule.Elements.TitleTF.Multiline = false;

			BackModule.Elements.TitleTF.SetText(text, param);

			// Increase Width if number of lines of text is greater than 1
			if (BackModule.Elements.TitleTF.RawTextField.NumLines > 1)
			{
				BackModule.Elements.TitleTF.Width *= BackModule.Elements.TitleTF.RawTextField.NumLines;
			}

			PositionTitle();
		}

		/// <summary>
		/// Same single-line handling as SetTitle, applied to the subtitle field.
		/// </summary>
		public void SetSubTitle(string text)
		{
			if (BackModule == null)
			{
				return;
			}

			BackModule.Elements.SubTitleTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_RESIZE;
			BackModule.Elements.SubTitleTF.Multiline = false;

			BackModule.Elements.SubTitleTF.SetText(text);

			// Increase Width if number of lines of text is greater than 1
			if (BackModule.Elements.SubTitleTF.RawTextField.NumLines > 1)
			{
				BackModule.Elements.SubTitleTF.Width *= BackModule.Elements.SubTitleTF.RawTextField.NumLines;
			}

			PositionTitle();
		}

		public void RefreshHomeButtonNotification(FreemiumBarVisualState state)
		{
			UpdateHomeButtonNotification(state, IgnoredNotifications);
		}

		/// <summary>
		/// Hides the badge first, and leaves it hidden in Lobby. Non-empty lists are summed into
		/// high-priority and normal counts, but only the high-priority total decides the
		/// exclamation; for example, two high-priority entries turn it on, and normal entries alone
		/// leave it off.
		/// </summary>
		public void UpdateHomeButtonNotification(FreemiumBarVisualState state, params NotificationType[] ignoreTypes)
		{
			if(mView == null)
			{
				return;
			}

			IgnoredNotifications = ignoreTypes;
			List<NotificationType> notificationsToCheck = kDefaultNotificationsToCheck.Except(ignoreTypes).ToList();

			mView.HomeBtn.Notification.Visible = false;

			if(state == FreemiumBarVisualState.Lobby)
			{
				return;
			}

			int count = 0;
			int counthp = 0;

			NotificationManager manager = NotificationManager.Instance;
			for (int i = 0; i < notificationsToCheck.Count; i++)
			{
				CloneableList<ItemIdNotificationData> notifs = manager.Get<CloneableList<ItemIdNotificationData>>(notificationsToCheck[i]);

				if(notifs != null && notifs.Count() > 0)
				{
					if (notificationsToCheck[i].GetIsHighPrio() == true)
					{
						counthp += notifs.Count;
					}
					else
					{
						count += notifs.Count;
					}
				}
			}

			mView.HomeBtn.Notification.SetNotificationExclamation(counthp>0);
		}

		/// <summary>
		/// A non-zero width is applied as given, while 0 returns to automatic sizing. The next
		/// title change or orientation change recomputes the width automatically.
		/// </summary>
		public void OverrideBackerWidth(float width)
		{
			ChangeBackModuleBackerWidth(width);
		}
		#endregion

		#region Animations
		/// <summary>
		/// None hides the view and both modules. Any other state shows the view and back module;
		/// the player module and settings button show only in Lobby, and the home button shows only
		/// outside Lobby unless the tutorial hides it. CurrentState is recorded last.
		/// </summary>
		private void SetState(FreemiumBarVisualState state)
		{
			if(state == FreemiumBarVisualState.None)
			{
				mView.Visible = false;
				BackModule.Visible = false;
				PlayerModule.Visible = false;
			}
			else
			{
				mView.Visible = true;
				PlayerModule.Visible = state == FreemiumBarVisualState.Lobby;

				SetSettingsVisibility(state == FreemiumBarVisualState.Lobby);
				BackModule.Visible = state != FreemiumBarVisualState.None;
			}

			CurrentState = state;
		}

		/// <summary>
		/// Takes the view's children except StandardBG (and, with keepButtons, the children named
		/// like the back and home buttons), sorted left to right and then top to bottom. It zeroes
		/// their alpha and fades each in with delay 15 + 15*i, so four children start at 15, 30, 45
		/// and 60. Only the last tween, which has the largest delay, carries onComplete. With
		/// nothing to fade, onComplete runs at once with nulls.
		/// </summary>
		private void AnimateIn(TweenDelegate onComplete = null, bool keepButtons = false)
		{
			// Keep some elements from animating. If they become animatable by default, use a boolean to avoid resetting their alpha in AnimateIn.
			List<string> keepAlive = new List<string>() { "StandardBG" };
			if (keepButtons)
			{
				keepAlive.Add(BackBtn.Name);
				keepAlive.Add(HomeBtn.Name);
				BackBtn.Alpha = HomeBtn.Alpha = 1;
			}

			List<DisplayObject> elements = mView.Children.ToList().Where(d => !keepAlive.Contains(d.Name)).OrderBy(d => d.X).ThenBy(d => d.Y).ToList();
			
			if(elements.Count == 0)
			{
				onComplete?.Invoke(null, null);
				return;
			}

			UserInterface.TweenMax.KillAllByTag(kTweenTag);
			elements.ForEach(d => d.Alpha = 0);

			for(int i = 0; i < elements.Count; i++)
			{
				UserInterface.TweenLite.To(elements[i], kAnimateInTime, new TweenLiteArgs(alpha: 1, delay: kDelayMS + kDelayMS * i) { OnComplete = i == elements.Count - 1 ? onComplete : null }, kTweenTag);
			}
		}

		/// <summary>
		/// Same selection as AnimateIn, but every child fades to zero with no stagger; only the
		/// last tween carries onComplete, which TransitionTo uses to rebuild.
		/// </summary>
		private void AnimateOut(TweenDelegate onComplete = null, bool keepButtons = false)
		{
			// Keep some elements from animating. If they become animatable by default, use a boolean to avoid resetting their alpha in AnimateIn.
			List<string> keepAlive = new List<string>() { "StandardBG" };
			if (keepButtons)
			{
				keepAlive.Add(BackBtn.Name);
				keepAlive.Add(HomeBtn.Name);
			}

			List<DisplayObject> elements = mView.Children.ToList().Where(d => !keepAlive.Contains(d.Name)).OrderBy(d => d.X).ThenBy(d => d.Y).ToList();

			if (elements.Count == 0)
			{
				onComplete?.Invoke(null, null);
				return;
			}

			UserInterface.TweenMax.KillAllByTag(kTweenTag);

			for (int i = 0; i < elements.Count; i++)
			{
				UserInterface.TweenLite.To(elements[i], kAnimateOutTime, new TweenLiteArgs(alpha: 0) { OnComplete = i == elements.Count - 1 ? onComplete : null}, kTweenTag);
			}
		}
		#endregion

		#region Setup
		private void SetSettingsVisibility(bool visible)
		{
			HomeBtn.Visible = !visible && !TutorialManager.Instance.HideHomeButton;
			BackBtn.Visible = !TutorialManager.Instance.HideBackButton;
			SettingsBtn.Visible = visible;
		}

		/// <summary>
		/// Applies only the tutorial flags, so unlike SetSettingsVisibility it can show the home
		/// button in Lobby too.
		/// </summary>
		public void RefreshTopButtonVisibility()
		{
			HomeBtn.Visible = !TutorialManager.Instance.HideHomeButton;
			BackBtn.Visible = !TutorialManager.Instance.HideBackButton;
		}

		/// <summary>
		/// Several types share a controller class that maps the type to a store id. Unsupported
		/// types are logged and yield null.
		/// </summary>
		private FreemiumBarElementController GenerateElementController(FreemiumBarElementType type)
		{
			switch(type)
			{
				case FreemiumBarElementType.Energy:
				case FreemiumBarElementType.BinEnergy:
				case FreemiumBarElementType.EventEnergy:
					return new EnergyElementController(mView, type);

				case FreemiumBarElementType.SoftCurrency:
				case FreemiumBarElementType.PvPCurrency:
				case FreemiumBarElementType.GuildCurrency:
				case FreemiumBarElementType.BinCurrency:
					return new SoftCurrencyElementController(mView, type);

				case FreemiumBarElementType.HardCurrency:
					return new HardCurrencyElementController(mView);

				case FreemiumBarElementType.Separator:
					return new SeparatorCurrencyElementController(mView);

				default:
					LogUtils.Error("Unable to create element for type " + type.ToString() + ".");
					return null;
			}
		}

		/// <summary>
		/// The order matters: modules are created and added to OverHud before SetupButtons, which
		/// reaches the social and news buttons through PlayerModule. The default title position is
		/// captured before any SetTitle, and the final Clear puts the bar into an empty Standard
		/// state.
		/// </summary>
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfFreemiumBarHudView;
			mView.Name = "FreemiumBar";
			mView.LegoAnchor(VerticalAnchor.Top, 5);
			mView.LegoAnchor(HorizontalAnchor.Right, 5);

			mView.Layer = UILayer.OverHud;
			mView.CurrencyPlacement.Visible = false;

			PlayerModule = new PlayerElement();
			PlayerModule.Name = "PlayerElement";
			PlayerModule.LegoAnchor(HorizontalAnchor.Left, 5);
			PlayerModule.LegoAnchor(VerticalAnchor.Top, 14);
			PlayerModule.NameTF.MouseEnabled = PlayerModule.NameTF.MouseChildren = false;
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, PlayerModule);

			BackModule = new BackModule() { Name = "BackModule" };
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, BackModule);

			BackModule.Elements.TitleTF.TextChanged += BackTitleChanged;
			BackModule.Elements.SubTitleTF.TextChanged += BackTitleChanged;

			BackModule.Elements.MouseEnabled = false;
			BackModule.MouseEnabled = false;

			mDefaultTitlePosition = new Vector2(BackModule.Elements.TitleTF.X, BackModule.Elements.TitleTF.Y);

			OnVisiblilityChanged += VisibilityChanged;

			LegoSWFComponent legoSWFComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
			legoSWFComponent.OnOrientationChanged += UpdateOrientation;

			UpdateBackModulePosition();

			SetupPlayerElements();
			SetupButtons();
			SetupNotifications();

			Clear();
		}

		private void UpdateOrientation(Orientation previous, Orientation current)
		{
			UpdateBackModulePosition();

			ChangeBackModuleBackerWidth();
		}

		/// <summary>
		/// The module is anchored 50 units past the left edge and its contents are pushed back in
		/// by 50 plus the left safe-area inset; for example, an inset of 44 gives an X of 94.
		/// </summary>
		private void UpdateBackModulePosition()
		{
			if (BackModule == null)
				return;

			LegoSafeAreaInsets insets = LayoutUtils.GetInsets();

			BackModule.Anchor(HorizontalAnchor.Left, -50f);
			BackModule.LegoAnchor(VerticalAnchor.Top, 5f);
			BackModule.Elements.X = 50f + insets.Left;
		}

		/// <summary>
		/// The modules live on the OverHud layer apart from the view, so they are toggled by hand.
		/// Showing reapplies CurrentState so their visibility matches the state again.
		/// </summary>
		private void VisibilityChanged(bool visible)
		{
			if(visible)
			{
				SetState(CurrentState);
			}
			else
			{
				PlayerModule.Visible = visible;
				BackModule.Visible = visible;
			}
		}

		private void SetupPlayerElements()
		{
			PlayerProfile profile = PlayerProfile.Instance;

			PlayerModule.NameTF.IsLocalized = false;
			PlayerModule.NameTF.TextChanged += OnNameChanged;
			PlayerModule.NameTF.SetText(profile.PlayerName);
			PlayerModule.TouchTap += OnPlayerProfileTapped;

			profile.ProfileFieldChangedEvent += OnProfileDataChanged;
			SetPlayerLevel();
		}

		/// <summary>
		/// Grows the background to reach the name's right edge; it never shrinks.
		/// </summary>
		private void OnNameChanged(object sender, EventArgs args)
		{
			float x = PlayerModule.X + PlayerModule.NameTF.X + PlayerModule.NameTF.RawTextField.TextWidth;
			if(x > PlayerModule.BG.Width)
			{
				PlayerModule.BG.ResizeWidth(x);
			}
		}

		private void BackTitleChanged(object sender, EventArgs args)
		{
			ChangeBackModuleBackerWidth();
		}

		/// <summary>
		/// With no title or subtitle text, the width is back button + 60 + inset + 40 (a button of
		/// 80 with no inset gives 180). Otherwise it is 50 + button + the wider text + 60 + inset;
		/// a button of 80, title 200, subtitle 120 and no inset give 390.
		/// </summary>
		private void ChangeBackModuleBackerWidth(float width = 0f)
		{
			if(width == 0f)
			{
				LegoSafeAreaInsets insets = LayoutUtils.GetInsets();

				float check = BackModule.Elements.TitleTF.RawTextField.TextWidth + BackModule.Elements.SubTitleTF.RawTextField.TextWidth;

				if (check == 0)
				{
					BackModule.TitleBacker.ResizeWidth(BackModule.Elements.BackBtn.Width + 60f + insets.Left + 40f);

				}
				else
				{
					var txtWidthTitle = BackModule.Elements.TitleTF.TextWidth;
					var txtWidthSubTitle = BackModule.Elements.SubTitleTF.TextWidth;
					
					BackModule.TitleBacker.ResizeWidth(50f + BackModule.Elements.BackBtn.Width + GameMath.Max(txtWidthTitle, txtWidthSubTitle) + 60f + insets.Left);
				}
			}
            else
			{
				BackModule.TitleBacker.ResizeWidth(width);
			}
		}

		/// <summary>
		/// Subscribes first and then reads the current lists, so the badges start with the present
		/// counts.
		/// </summary>
		private void SetupNotifications()
		{
			NotificationManager manager = NotificationManager.Instance;
			manager.NotificationChanged += OnNotificationChangedEvent;

			GetInitialNotifications();
		}

		/// <summary>
		/// Counts only entries in the New state, and a null list counts as empty. Only Social and
		/// News have badges; other types are logged and ignored. Ten or more shows "9+", and zero
		/// hides the badge.
		/// </summary>
		private void HandleNotifications(NotificationType type, List<ItemIdNotificationData> list)
		{
			if(list == null)
			{
				list = new List<ItemIdNotificationData>();
			}

			int notificationCount = list.Count(x => x.State == NotificationState.New);
			SwfInterface.FreemiumBar.Notification clip = null;

			switch (type)
			{
				case NotificationType.SocialUpdated:
					clip = SocialBtn.Notification;
					break;
				case NotificationType.NewsUpdated:
					clip = NewsBtn.Notification;
					break;
				default:
					LogUtils.Error($"Unable to Handle notifications for type {type}.");
					return;
			}

			string text = notificationCount < 10 ? notificationCount.ToString() : "9+"; 

			clip.TF.IsLocalized = false;
			clip.TF.SetText(text);
			clip.TF.VAlign = TextFormatVAlign.Center;
			
			clip.Visible = notificationCount > 0;
		}

		private void GetInitialNotifications()
		{
			NotificationManager manager = NotificationManager.Instance;

			HandleNotifications(NotificationType.SocialUpdated, manager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.SocialUpdated));
			HandleNotifications(NotificationType.NewsUpdated, manager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.NewsUpdated));
		}

		/// <summary>
		/// Only the four listed types refresh the home badge here; other default types are
		/// recounted on the next UpdateHomeButtonNotification call.
		/// </summary>
		private void OnNotificationChangedEvent(object sender, NotificationChangedEventArgs e)
		{
			switch (e.Type)
			{
				case NotificationType.NewsUpdated:
				case NotificationType.SocialUpdated:
					HandleNotifications(e.Type, e.Get<CloneableList<ItemIdNotificationData>>());
					break;
				case NotificationType.SetRankUpReady:
				case NotificationType.MinifigRankUpReady:
				case NotificationType.MinifigLevelUpReady:
				case NotificationType.ActivitiesUpdated:
					RefreshHomeButtonNotification(CurrentState);
					break;
			}
		}

		private void OnProfileDataChanged(ProfileFieldType type, long previous, long current)
		{
			// Guards against profile events arriving after Despawn has nulled the view.
			if(mView == null)
			{
				return;
			}

			switch(type)
			{
				case ProfileFieldType.Level:
				case ProfileFieldType.Experience:
					SetPlayerLevel();
					break;
			}
		}

		/// <summary>
		/// Progress is the experience earned past the current level's requirement divided by the
		/// span to the next level. For a requirement of 1000 at level 5 and 1500 at level 6, 1200
		/// experience gives 200/500 = 0.4.
		/// </summary>
		private void SetPlayerLevel()
		{
			PlayerProfile profile = PlayerProfile.Instance;
			GameDatabase gameDatabase = GameDatabase.Instance;

			long levelBase = gameDatabase.LevelInfo.GetExpRequirement((int)profile.ProfileFieldsData.GetValue(ProfileFieldType.Level));
			long playerExperience = profile.ProfileFieldsData.GetValue(ProfileFieldType.Experience) - levelBase;

			long nextLevelExperience = gameDatabase.LevelInfo.GetExpRequirement((int)profile.ProfileFieldsData.GetValue(ProfileFieldType.Level) + 1) - levelBase;

			PlayerModule.LevelBar.UpdateProgress((float)playerExperience/nextLevelExperience);
			PlayerModule.LevelTF.SetText(profile.PlayerLevel.ToString());
			PlayerModule.LevelTF.VAlign = TextFormatVAlign.Center;
		}

		private void SetupButtons()
		{
			HomeBtn.ButtonTap += HomeButtonClicked;
			BackBtn.ButtonTap += BackButtonClicked;
			SettingsBtn.ButtonTap += SettingsButtonClicked;
			SocialBtn.ButtonTap += SocialButtonClicked;
			NewsBtn.ButtonTap += NewsButtonClicked;
			
			// The news button shows only once the player's level reaches the "Inbox" gate; this is
			// evaluated only here at setup.
			NewsBtn.Visible = PlayerProfile.Instance.PlayerLevel >= GameDatabase.Instance.LevelGatedContent["Inbox"];
			SocialBtn.Visible = false;

			SocialBtn.TF.SetText(Localization.ENTRY.BUTTON_SOCIAL);
			NewsBtn.TF.SetText(Localization.ENTRY.BUTTON_INBOX);
		}

		private void NewsButtonClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_inbox");
			GameStateManager.Instance.GoToState(new GSInbox());
		}

		private void SocialButtonClicked(object sender, EventArgs e)
		{
			
		}

		private void SettingsButtonClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_settings");

			GameStateManager state = GameStateManager.Instance;

			// Tapping while already in settings does nothing.
			if (state.CurrentGameState?.GetType() != typeof(GSSettings))
            {
				GameStateManager.Instance.GoToState(new GSSettings());
			}
		}

		private void BackButtonClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");

			GameStateManager state = GameStateManager.Instance;
			// GSTownSquare is treated as the root and never popped. The previous screen is read
			// before PopState, so tracking records both sides of the move.
			if(state != null && state.CurrentGameState.GetType() != typeof(GSTownSquare))
			{
				TRACKING_SCREEN previousScreen = state.CurrentGameState.GetTrackingScreen();
				state.PopState();
				TrackingEventHelper.CreateButtonInteractionEvent(TRACKING_BUTTON_NAME.TRACKING_BUTTON_NAME_BACK, state.CurrentGameState.GetTrackingScreen(), previousScreen);
			}
		}

		private void HomeButtonClicked(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_home");

			GameStateManager state = GameStateManager.Instance;
			if(state != null)
			{
				// Tracks the move to the town screen, then pops states until GSTownSquare.
				TrackingEventHelper.CreateButtonInteractionEvent(TRACKING_BUTTON_NAME.TRACKING_BUTTON_NAME_HOME, TRACKING_SCREEN.TRACKING_SCREEN_PIPTOWN, state.CurrentGameState.GetTrackingScreen());

				state.PopUntilState<GSTownSquare>();
			}
		}

		private void OnPlayerProfileTapped(object sender, TouchEventArgs touchEvent)
		{
			DisplayObjectContainer element = (sender as MovieClip)?.Parent;

			// Taps whose sender sits inside the social or news button are left to those buttons,
			// so they don't also open the profile.
			if(element == SocialBtn || element == NewsBtn)
			{
				return;
			}

			GameStateManager state = GameStateManager.Instance;
			if (state.CurrentGameState?.GetType() != typeof(GSPlayerProfile))
			{
				GameStateManager.Instance.GoToState(new GSPlayerProfile(PlayerProfileController.ProfileVisibility.Personal));
			}
		}
		#endregion

		#region Anchoring
		/// <summary>
		/// Counters are placed right to left from the right edge of CurrencyPlacement and centred
		/// on its vertical midpoint. With X 500 and width 300, the start is 800; a last element of
		/// width 120 sits at 680, and an earlier one of width 100 at 580.
		/// </summary>
		private void PositionElements()
		{
			float y = mView.CurrencyPlacement.Y + mView.CurrencyPlacement.Height / 2;
			float startingPoint = mView.CurrencyPlacement.X + mView.CurrencyPlacement.Width;

			for(int i = mVisibleElements.Count - 1; i >= 0; i--)
			{
				DisplayObject element = mVisibleElements[i].Element;

				element.Y = y - element.Height / 2;
				element.X = startingPoint - element.Width;

				startingPoint -= element.Width;
			}
		}

		/// <summary>
		/// Only Y is reset to the captured default; X is left as it is.
		/// </summary>
		private void PositionTitle()
		{
			BackModule.Elements.TitleTF.Y = mDefaultTitlePosition.Y;
		}
		#endregion
	}
}
