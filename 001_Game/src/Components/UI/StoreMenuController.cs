/*
 * Drives the shop screen. It builds six sub-controllers over the shop view and collects item data
 * from StoreManagerComponent into mStoreItemData. The slice for the selected category is then
 * pushed to the item list, deal, refresh and unavailable panes and to the freemium bar. Item
 * loading waits for OnStoreInitialized when the store is not ready, runs posted on the world
 * context, and applies any category request parked in mPendingRedirect. Store update events
 * rebuild parts of the cache; purchases and manual refreshes are only forwarded outward through
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface;
using SwfInterface.Shop;
using Common;
using Game.Components.UI.Menus.Shop;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfShopMenuView))]
	public class StoreMenuController : MenuController
	{
		/// <summary>
		/// Raised by the Callback of IAP and bundle rows built in GetIAPItemData and GetBundleData;
		/// the row is passed through an as-cast to IAPItemData.
		/// </summary>
		public event Action<IAPItemData> OnPurchaseIAPItem;
		/// <summary>
		/// Raised by offline rows built in GenerateStoreData, from both their Callback and their
		/// ShowInfo handler.
		/// </summary>
		public event Action<StoreItemData> OnPurchaseOfflineItem;
		
		/// <summary>
		/// Forwards the refresh pane's request outward; this class does not reload anything in
		/// response.
		/// </summary>
		public event Action<StoreType> OnManualRefreshRequested;
		
		/// <summary>
		/// Holds the resolved top-level category, not necessarily the one requested; it stays None
		/// until the first load or move sets it.
		/// </summary>
		public StoreType CurrentCategory { get; private set; }

		private ShopCategoryController mCategoryController;
		private ShopItemListController mItemListController;
		private ShopRefreshPaneController mRefreshController;
		private ShopDealPaneController mDealController;
		private ShopBackgroundController mBackgroundController;
		private ShopUnavailablePaneController mUnavailableController;
		
		/// <summary>
		/// Lets visibility, resize and cleanup fan out to all six sub-controllers at once; CleanUp
		/// empties it.
		/// </summary>
		private List<ShopViewControllerBase> mControllers;

		/// <summary>
		/// Cache of loaded rows across categories; GetDataForCategory filters it, and the
		/// store-update listeners replace parts of it.
		/// </summary>
		private List<StoreItemData> mStoreItemData = new List<StoreItemData>();

		/// <summary>
		/// Category requested before the view or the cache was ready; OnSetupView or
		/// SetupStoreItems consumes it and resets it to None.
		/// </summary>
		private StoreType mPendingRedirect = StoreType.None;
		
		/// <summary>
		/// Specifically, an additional override for sorting the list of store items when using StoreType.All <para />
		/// This sorter aims to solve sorting issues that arise from the changing string values used in the tile SKU's <para />
		/// At the time of writing, tile SKU's look like this: "tile_1up", "tile_2up", "tile_2By2up", etc. <para />
		/// This means that, without a fallback for sorting, '2By2' will always be sorted before '1' and '2', even if the range of the string value becomes higher (i.e. '10By10')
		/// </summary>
		public class SemiNumericComparer : IComparer<string>
		{
			/// <summary>
			/// When both strings parse as integers they compare numerically, so "10" vs "9" gives 1
			/// where string order gives -1. A numeric key sorts before any non-numeric one, and two
			/// non-numeric keys compare case-insensitively.
			/// </summary>
			public int Compare(string s1, string s2)
			{
				if (SemiNumericComparer.IsNumeric(s1) && SemiNumericComparer.IsNumeric(s2))
				{
					if (Convert.ToInt32(s1) > Convert.ToInt32(s2)) return 1;
					if (Convert.ToInt32(s1) < Convert.ToInt32(s2)) return -1;
					if (Convert.ToInt32(s1) == Convert.ToInt32(s2)) return 0;
				}

				if (SemiNumericComparer.IsNumeric(s1) && !SemiNumericComparer.IsNumeric(s2)) return -1;
				else if (!SemiNumericComparer.IsNumeric(s1) && SemiNumericComparer.IsNumeric(s2)) return 1;
				else return String.Compare(s1, s2, true);
			}
			
			/// <summary>
			/// A value counts as numeric when Convert.ToInt32 parses its string form; a
			/// FormatException yields false.
			/// </summary>
			public static bool IsNumeric(object value)
			{
				try
				{
					var i = Convert.ToInt32(value.ToString());
					return true;
				}
				catch (FormatException)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The unavailable pane is built on the item list's Target, so the list controller must be
		/// created first. Data loading, event wiring and resize follow, and any redirect queued
		/// before setup is applied last.
		/// </summary>
		protected override void OnSetupView(IUIView view)
		{
			mCategoryController = new ShopCategoryController(view as SwfShopMenuView);
			mItemListController = new ShopItemListController(view as SwfShopMenuView);
			mRefreshController = new ShopRefreshPaneController(view as SwfShopMenuView);
			mDealController = new ShopDealPaneController(view as SwfShopMenuView);
			mBackgroundController = new ShopBackgroundController();
			mUnavailableController = new ShopUnavailablePaneController(mItemListController.Target);

			mControllers = new List<ShopViewControllerBase>
			{
				mCategoryController,
				mItemListController,
				mRefreshController,
				mDealController,
				mBackgroundController,
				mUnavailableController,
			};

			// Runs before loading so that IsTutorialActive below can pick the Tutorial store as
			// the initial load.
			TutorialManager.Instance?.CheckAndStartTutorials(RequiredScreen.Shop, null);
			
			if (StoreManagerComponent.Instance.IsStoreInitialized)
			{
				SetupStoreItems(TutorialManager.Instance?.IsTutorialActive == true ? StoreType.Tutorial : StoreType.Bundles);
			}
			else
			{
				StoreManagerComponent.Instance.OnStoreInitialized += OnStoreInitialized;
			}

			mCategoryController.OnCategorySelected += OnCategoryItemTapped;
			mRefreshController.OnRefreshRequested += OnRefreshRequested;
			
			Resize();

			UIRootNode.Instance.Stage.StageResized += OnStageResize;
			StoreManagerComponent.Instance.OnOnlineStoreUpdated += OnIAPUpdated;
			StoreManagerComponent.Instance.OnOfflineStoreUpdated += OnStoreUpdated;

			// This sets CurrentCategory, so when the posted SetupStoreItems runs later it keeps
			// this category instead of defaulting to Bundles.
			if (mPendingRedirect != StoreType.None)
			{
				MoveToCategoryInternal(mPendingRedirect, false);
				mPendingRedirect = StoreType.None;
			}
		}

		/// <summary>
		/// Replaces the whole cache with the items for the given store and sends every category,
		/// with promo flags, to the category bar. The work is posted to the world context. An empty
		/// result stops before any category is selected; otherwise a pending redirect wins, then
		/// the current category, then Bundles.
		/// </summary>
		private void SetupStoreItems(StoreType store)
		{
			GameApplication.Instance.World.Context.Post(_ =>
			{
				mStoreItemData = GetStoreItems(store);
				mCategoryController.SetData(this.GetStoreCategories());

				if (mStoreItemData.Count <= 0) { return; }
				
				// Check if there is a store to move to, and activate it
				if (mPendingRedirect != StoreType.None)
				{
					CurrentCategory = mPendingRedirect;
					mPendingRedirect = StoreType.None;
				}
				else if (CurrentCategory == StoreType.None)
				{
					CurrentCategory = StoreType.Bundles;
				}

				MoveToCategoryInternal(CurrentCategory, false);
			}, null);
		}

		/// <summary>
		/// Unsubscribes first so a repeated initialization event does not reload. It calls
		/// SetupStoreItems directly on the application context thread and posts to it from any
		/// other thread.
		/// </summary>
		private void OnStoreInitialized()
		{
			StoreManagerComponent.Instance.OnStoreInitialized -= OnStoreInitialized;
			if (!GameApplication.Instance.Context.IsOnExecutingThread)
				GameApplication.Instance.Context.Post(x => SetupStoreItems(TutorialManager.Instance?.IsTutorialActive == true ? StoreType.Tutorial : StoreType.Bundles), null);
			else
				SetupStoreItems(TutorialManager.Instance?.IsTutorialActive == true ? StoreType.Tutorial : StoreType.Bundles);
		}

		/// <summary>
		/// On show, recomputes the freemium bar's currencies for the current category after the
		/// sub-controllers are made visible.
		/// </summary>
		public void SetVisible(bool visible)
		{
			mControllers?.ForEach(_ => _?.SetVisible(visible));
			
			if (visible) SetupFreemiumBarForCategory(this.GetDataForCategory(this.CurrentCategory));
		}

		/// <summary>
		/// Each call is null-conditional, so this does nothing once CleanUp has nulled the
		/// controllers.
		/// </summary>
		public void Update()
		{
			mDealController?.Update();
			mRefreshController?.Update();
			mItemListController?.RefreshCurrentTimers();
		}

		public void Resize()
		{
			mControllers?.ForEach(_ => _?.Resize());
		}

		/// <summary>
		/// Also removes OnStoreInitialized in case the store never finished initializing while the
		/// menu was open. MoveToCategoryInternal dereferences the nulled fields, so it must not run
		/// after this.
		/// </summary>
		public void CleanUp()
		{
			mControllers?.ForEach(_ => _?.CleanUp());
			mControllers?.Clear();

			mCategoryController = null;
			mItemListController = null;
			mRefreshController = null;
			mDealController = null;
			mBackgroundController = null;
			mUnavailableController = null;

			StoreManagerComponent.Instance.OnStoreInitialized -= OnStoreInitialized;
			StoreManagerComponent.Instance.OnOnlineStoreUpdated -= OnIAPUpdated;
			StoreManagerComponent.Instance.OnOfflineStoreUpdated -= OnStoreUpdated;
			if (UIRootNode.Instance != null)
				UIRootNode.Instance.Stage.StageResized -= OnStageResize;
		}

		/// <summary>
		/// Until a view exists and the cache holds rows, the request is only stored. Once ready, a
		/// request for the category already shown is ignored.
		/// </summary>
		public void MoveToCategory(StoreType type)
		{
			if (View == null || mStoreItemData.Count == 0)
			{
				mPendingRedirect = type;
			}
			else
			{
				if (this.CurrentCategory == type) return;
				MoveToCategoryInternal(type, false);
			}
		}

		public void RefreshCurrent()
		{
			if (mItemListController != null)
			{
				mItemListController.RefreshCurrent();
			}
		}

		/// <summary>
		/// Re-queries rows for CurrentCategory and hands them straight to the list, posted to the
		/// world context. The null check covers a CleanUp that runs before the post executes.
		/// </summary>
		public void RefreshCategory()
		{
			GameApplication.Instance.World.Context.Post(x =>
			{
				if (mItemListController != null)
				{
					var data = this.GetStoreItems(this.CurrentCategory);
					mItemListController.SetData(data);
				}
			}, null);
		}

		/// <summary>
		/// Rows are grouped in the order of the category's AssociatedStores, and each store's rows
		/// keep their cache order.
		/// </summary>
		private List<StoreItemData> GetDataForCategory(StoreType type)
		{
			List<StoreItemData> outList = new List<StoreItemData>();

			foreach (var store in type.AssociatedStores())
			{
				outList.AddRange(mStoreItemData.Where(data => data.Category == store));
			}

			return outList;
		}

		private void MoveToCategoryInternal(StoreType type, bool animates = true)
		{
			// A type that is not a top-level category is swapped for the first top-level category
			// listing it as a subcategory. The trigger point still uses the requested name, so
			// requesting subcategory X shows its parent but fires "Shop_X".
			var requestedType = type;
			// IMPORTANT: fix tutorial selection if not all items are present
			if (!StoreType.All.AssociatedStores().Contains(type))
			{
				var sm = StoreManagerComponent.Instance;
				type = StoreType.All.AssociatedStores().FirstOrDefault(c => c.AssociatedStores().Count > 0 && sm.GetSubCategoriesFor(c).Where(sub => sub.Type == requestedType).Count() > 0);
			}
			// Sets CurrentCategory, so the lookup below uses the resolved parent rather than the
			// requested type.
			this.ChangeCategoryBarOnly(type);

			var itemData = this.GetDataForCategory(this.CurrentCategory);
			
			// HACK re: adjust freemium bar in case a category only has Hard/Soft/PvP currency and only the one kind
			SetupFreemiumBarForCategory(itemData);
			
			mItemListController.SetData(itemData);
			
			mDealController.SetCategory(type);
			mRefreshController.SetCategory(type);

			// Header rows do not count, so a category holding only headers shows the unavailable
			// pane.
			var data = itemData.Where(item => !item.IsHeader);
			mUnavailableController.SetData(type, data.Count() == 0);
			
			var triggerPoint = "Shop_" + requestedType.ToString();
			GameStateManager.Instance.CurrentGameState.TriggerPointCut(triggerPoint, false, false);
		}

		private void ChangeCategoryBarOnly(StoreType type)
		{
			this.CurrentCategory = type;
			mCategoryController.MoveToCategory(this.CurrentCategory);
		}

		/// <summary>
		/// An empty cache resets the bar to Standard with no currency list, and a null itemData
		/// leaves it unchanged. Example: a Gems tab whose rows map to no bar element starts with an
		/// empty set, gains HardCurrency, then gains SoftCurrency because the set has one entry,
		/// giving {Hard, Soft}.
		/// </summary>
		private void SetupFreemiumBarForCategory(List<StoreItemData> itemData)
		{
			if (mStoreItemData.Count == 0)
			{
				FreemiumBarController.Instance.TransitionTo(FreemiumBarVisualState.Standard);
				return;
			}
			
			var set = new HashSet<FreemiumBarElementType>();
			
			if (itemData != null)
			{
				foreach (var data in itemData)
				{
					// A currency is kept only when its enum name also names a
					// FreemiumBarElementType.
					if (Enum.TryParse(data.Currency.ToString(), out FreemiumBarElementType res)) set.Add(res);
				}
				
				// Gem packages display the gem price in the store menu, so we will always force the hard currency display on for the gem tab
				if (CurrentCategory == StoreType.Gems && !set.Contains(FreemiumBarElementType.HardCurrency))
				{
					set.Add(FreemiumBarElementType.HardCurrency);
				}
				
				// Since the Freemium Bar always has two currencies (the title text element counts as a slot), we will check if there is only one currency for a category and automatically add the other one
				if (set.Count == 1)
				{
					if (set.Contains(FreemiumBarElementType.HardCurrency)) set.Add(FreemiumBarElementType.SoftCurrency);
					else set.Add(FreemiumBarElementType.HardCurrency);
				}

				FreemiumBarController.Instance?.TransitionTo(Localization.ENTRY.STORE_TITLE, FreemiumBarVisualState.Standard, set.ToArray());
			}
		}

		/// <summary>
		/// Updates the bar, freemium bar and panes without rebuilding the item list.
		/// </summary>
		private void OnCategoryChangeRequested(StoreType type)
		{
			ChangeCategoryBarOnly(type);
			SetupFreemiumBarForCategory(this.GetDataForCategory(this.CurrentCategory));
			mDealController.SetCategory(type);
			mRefreshController.SetCategory(type);
		}
		
		/// <summary>
		/// Taps on the category already shown are ignored, so the list is not rebuilt.
		/// </summary>
		private void OnCategoryItemTapped(StoreType type)
		{
			if (type != this.CurrentCategory)
			{
				MoveToCategoryInternal(type, false);
			}
		}
		
		private void OnRefreshRequested(StoreType type)
		{
			OnManualRefreshRequested?.Invoke(type);
		}
		
		private void OnStageResize(object sender, EventArgs e)
        {
			Resize();
        }

		#region Store Manager Listeners

		/// <summary>
		/// The predicate removes cached rows in Gems, Bundles, Gacha or Resources, then freshly
		/// built Gems and Bundles rows are appended. The list is redrawn only while Bundles or Gems
		/// is showing.
		/// </summary>
		private void OnIAPUpdated()
		{
			mStoreItemData.RemoveAll(item => !(item.Category != StoreType.Gems && item.Category != StoreType.Bundles && item.Category != StoreType.Gacha) || item.Category == StoreType.Resources);
			mStoreItemData.AddRange(this.GetStoreItems(StoreType.Gems));
			mStoreItemData.AddRange(this.GetStoreItems(StoreType.Bundles));
			
			if (CurrentCategory == StoreType.Bundles || CurrentCategory == StoreType.Gems)
			{
				MoveToCategoryInternal(this.CurrentCategory, false);
			}
		}

		/// <summary>
		/// Replaces one store's cached rows. The list is redrawn only when the category shown is
		/// that store's top-level parent.
		/// </summary>
		private void OnStoreUpdated(StoreType type, Dictionary<string, StoreOfflineItem> items)
		{
			mStoreItemData.RemoveAll(item => item.Category == type);
			mStoreItemData.AddRange(this.GetStoreItems(type));
			
			StoreManagerComponent sm = StoreManagerComponent.Instance;
			var firstStore = StoreType.All.AssociatedStores().FirstOrDefault(c => c.AssociatedStores().Count > 0 && sm.GetSubCategoriesFor(c).Where(sub => sub.Type == type).Count() > 0);

			if (CurrentCategory == firstStore)
			{
				mItemListController.SetData(this.GetDataForCategory(CurrentCategory));
			}
		}
		
		#endregion
		
		/// <summary>
		/// Builds rows for one store: bundle rows with a header when the store is empty and its
		/// parent is Bundles, then the offline items sorted by key. When the type is Bundles,
		/// sorted bundle rows with a header are appended after them. A null items dictionary gives
		/// an empty list unless the type is Bundles.
		/// </summary>
		private List<StoreItemData> GenerateStoreData(StoreType type, IReadOnlyDictionary<string, StoreOfflineItem> items)
		{
			var sm = StoreManagerComponent.Instance;

			List<StoreItemData> data = new List<StoreItemData>();

			var firstStore = StoreType.All.AssociatedStores().FirstOrDefault(c => c.AssociatedStores().Count > 0 && sm.GetSubCategoriesFor(c).Where(sub => sub.Type == type).Count() > 0);
			
			if (items != null)
			{
				var subCategories = sm.GetSubCategoriesFor(type).OrderByDescending(sub => sub.Priority);
				Action<StoreItemData> purchaseHandler = item =>
				{
					this.OnPurchaseOfflineItem?.Invoke(item);
				};

				// Applies only to a store that is a subcategory or that has subcategories of its
				// own.
				if (!StoreType.All.AssociatedStores().Contains(type) || subCategories.Count() != 0)
				{
					if (items.Count == 0 && firstStore == StoreType.Bundles)
					{
						var bundleData = GetBundleData();
						if (bundleData.Count > 0)
						{
							data.Add(new StoreItemData(firstStore, type));
							data.AddRange(bundleData);
						}
					}
				}

				// Keys such as "10", "2" and "a" come out as "2", "10", "a".
				var itemsList = items.OrderBy(kvp => kvp.Key, new SemiNumericComparer());
				foreach (var kvp in itemsList)
				{
					var newData = new StoreItemData(type, kvp.Key, kvp.Value);
					newData.Callback = purchaseHandler;
					newData.ShowInfo = purchaseHandler;
					data.Add(newData);
				}
			}

			if (type == StoreType.Bundles)
			{
				var bundleData = GetBundleData();
				if (bundleData.Count > 0)
				{
					// Bundles are ordered by the quantity of their first listed item, ascending.
					bundleData = bundleData.OrderBy(kvp => kvp.ItemQuantities.FirstOrDefault().Quantity).ToList();
					data.Add(new StoreItemData(firstStore, type));
					data.AddRange(bundleData);
				}
			}

			return data;
		}

		/// <summary>
		/// Maps each top-level category, in the manager's store order, to whether any of its rows
		/// is a promo.
		/// </summary>
		private Dictionary<StoreType, bool> GetStoreCategories()
		{
			var data = new Dictionary<StoreType, bool>();

			var order = StoreManagerComponent.Instance.GetStoreOrder();

			var categories = StoreType.All.AssociatedStores().OrderBy(d => MoreLinq.IndexOf(order, d)).ToList();
			foreach (var typeDefinition in categories) data[typeDefinition] = DoesCategoryContainPromo(typeDefinition);

			return data;
		}

		/// <summary>
		/// Builds the category's full row list just to test for promos, so GetStoreCategories
		/// rebuilds every category.
		/// </summary>
		private bool DoesCategoryContainPromo(StoreType target)
		{
			List<StoreItemData> datas = this.GetStoreItems(target);
			return datas.Where(i => i.IsPromo).Count() > 0;
		}
		
		/// <summary>
		/// All walks two levels of AssociatedStores and appends IAP rows, Gems uses only IAP rows,
		/// and other types walk one level. OrderBy is stable, so rows keep their relative order
		/// within each category after the final sort by store order.
		/// </summary>
		private List<StoreItemData> GetStoreItems(StoreType type)
		{
			var manager = StoreManagerComponent.Instance;
			var data = new List<StoreItemData>();

			switch (type)
			{
				case StoreType.All:
					// Add offline items from category and online items so we have access to the price of the items
					type.AssociatedStores().ForEach(storeType =>
					{
						foreach (var store in storeType.AssociatedStores())
						{
							var items = manager.GetAvailableOfflineItems(store);
							var storeData = GenerateStoreData(store, items);
							data.AddRange(storeData);
						}
					});
					data.AddRange(GetIAPItemData());
					break;

				// IAP Items
				case StoreType.Gems:
					data.AddRange(GetIAPItemData());
					break;
				
				default:
					type.AssociatedStores().ForEach(storeType =>
					{
						var items = manager.GetAvailableOfflineItems(storeType);
						var storeData = GenerateStoreData(storeType, items);
						
						data.AddRange(storeData);
					});
					break;
			}

			var order = manager.GetStoreOrder();
			return data.OrderBy(d => MoreLinq.IndexOf(order, d.Category)).ToList();
		}
		
		/// <summary>
		/// Keeps online items that have bundle contents and are not hidden, with ids "0", "1", and
		/// so on in the filtered order.
		/// </summary>
		private List<StoreItemData> GetBundleData()
		{
			var availableBundles = StoreManagerComponent.Instance.GetAvailableOnlineItems();

			var filteredBundles = availableBundles
				.Where(d => d.bundle != null && d.bundle.Any() && !d.hidden).ToList();

			List<StoreItemData> data = new List<StoreItemData>();

			if (filteredBundles != null && filteredBundles.Count > 0)
			{
				for (int i = 0; i < filteredBundles.Count; i++)
					data.Add(new BundleItemData(i.ToString(), filteredBundles[i])
						{
							Callback = d =>
							{
								this.OnPurchaseIAPItem?.Invoke(d as IAPItemData);
							}
						});
			}

			// The rank comes from the last '_' part of the first subcategory containing "tile", so
			// "tile_1up" gives "1up" and sorts first. Rows with no tile subcategory give "".
			data.Sort((d1, d2) =>
			{
				var rect1 = d1.SubCategories.Where(c => c.Contains("tile")).FirstOrDefault()?.Split(new char[] {'_'})?.Last() ?? string.Empty;
				var rect2 = d2.SubCategories.Where(c => c.Contains("tile")).FirstOrDefault()?.Split(new char[] {'_'})?.Last() ?? string.Empty;

				switch (rect1)
				{
					case "1up": return rect1 == rect2 ? 0 : -1;
					case "2up": return rect2 == "1up" ? 1 : 0;
					case "2By2Up": return rect1 == rect2 ? 0 : 1;
					case "": return rect1 == rect2 ? 0 : 1;
					default:
						LogUtils.Warning("This probably shouldn't happen. Check why this tile type isn't handled. --> " + rect1 + " / " + rect2 + ".");
						return rect1 == rect2 ? 0 : 1;
				}
			});

			return data;
		}

		/// <summary>
		/// Takes the online items GetBundleData skips: no bundle contents and not hidden. They are
		/// sorted by quantity ascending and placed after a single Gems header row; if none qualify,
		/// the list is empty with no header.
		/// </summary>
		private List<StoreItemData> GetIAPItemData()
		{
			var availableIAP = StoreManagerComponent.Instance.GetAvailableOnlineItems();

			var filteredItems = availableIAP
				.Where(d => (d.bundle == null || d.bundle.Any() == false) && !d.hidden).ToList();

			List<StoreItemData> data = new List<StoreItemData>();

			if (filteredItems != null && filteredItems.Count > 0)
			{
				filteredItems = filteredItems.OrderBy(kvp => kvp.quantity).ToList();
				data.Add(new StoreItemData(StoreType.Gems));

				for (int i = 0; i < filteredItems.Count; i++)
					data.Add(new IAPItemData(i.ToString(), filteredItems[i])
						{
							Callback = d =>
							{
								this.OnPurchaseIAPItem?.Invoke(d as IAPItemData);
							}
						});
			}

			return data;
		}
	}
}
