/*
 * Drives the gear details side panel for one gear slot of a minifig. The constructor builds the
 * view and wires its buttons, and Init creates the crafting sub-panel and adds everything to the
 * popup layer. SetData(storeId, slot) then fills the view through SetupTargetGear and SetupPanel.
 * CurrentGearData moves between the slot's own gear and a recipe component whenever the crafting
 * sub-panel raises OnTargetGearChanged, and craft, find and equip handlers read it. Show and Hide
 * slide and fade the panel under a shared tween tag, and they add or remove the stage resize
 * handler. Init must run before Show or Hide, because both use mCraftingController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using UserInterface;
using SwfInterface;
using SwfInterface.GearPanel;
using Math = System.Math;
using Object = System.Object;
using Game.Utils;

namespace Game.Components.UI
{
    /// <summary>
    /// T is only reached through the boxing cast in Type, so the panel's generic parameter must be
    /// the PanelType enum for that getter to succeed.
    /// </summary>
    public class MinifigGearPanelController<T> : SidePanelControllerBase<T> where T : struct, IConvertible
    {
        private SwfGearPanelMenuView mView;
        private GearCraftingPanel mCraftingView;

        /// <summary>
        /// Full-screen translucent layer added to the popup layer before the crafting view and the
        /// panel. It is shown only while the crafting window is open, and tapping it closes the
        /// whole panel.
        /// </summary>
        private Sprite mCraftingBacker = new Sprite();
        /// <summary>
        /// Used by Show to compute the on-screen X, so the panel's right edge sits at the
        /// viewport's right inset.
        /// </summary>
        private const float kPanelWidth = 520f;
        /// <summary>
        /// Slide and fade tweens and the gear icon pop tweens share kTweenTag, so KillAllByTag on
        /// it cancels any of them that are running. kScrollTag covers only the used-by scroll bar
        /// fade.
        /// </summary>
        private const int kTweenTag = 933323024, kScrollTag = 54345;

        private const string kFrameLabelEmpty = "Empty", kFrameLabelFull = "Full";

        /// <summary>
        /// Store ids of other minifigs sharing the displayed gear, with the target minifig
        /// excluded. Its indexes are the used-by list item indexes that OnItemSet and OnItemTapped
        /// receive.
        /// </summary>
        private List<string> mUsedByStoreIds = new List<string>();

        private static readonly Color32 kCountColorYellow = new Color32(0xff, 0xcd, 0x03, 0xff);
        private static readonly Color32 kCountColorRed    = new Color32(0xff, 0x42, 0x00, 0xff);

        /// <summary>
        /// Created in Init, not in the constructor, so Hide, which calls Clear on it, cannot run
        /// before Init.
        /// </summary>
        private CraftingSubPanelController mCraftingController;

        /// <summary>
        /// Filled by SetupStats with one controller per Stat0N clip found. SetStats assigns
        /// attributes to them by position.
        /// </summary>
        private List<StatController> mStatControllers = new List<StatController>();
        /// <summary>
        /// Builds the managed view and the crafting view, sets static labels and hooks button taps.
        /// SetupList and SetupStats also run here, so the list and the stat rows exist before any
        /// data arrives.
        /// </summary>
        public MinifigGearPanelController()
        {
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfGearPanelMenuView>();
            mCraftingView = new GearCraftingPanel();

            mView.TitleTF.SetText(Localization.ENTRY.TITLE_GEAR_DETAILS);
            mView.FindGearBtn.TF.SetText(Localization.ENTRY.BTN_FIND_GEAR);
            mView.RequestGearBtn.TF.SetText(Localization.ENTRY.BTN_REQUEST_GEAR);
            mView.UsedBy.UsedByTF.SetText(Localization.ENTRY.ALSO_USED_BY);
            mView.UnlocksAt.RequiresTF.SetText(Localization.ENTRY.TITLE_UNLOCKS_AT);
            mView.UnlocksAt.RequirementTypeTF.SetText(Localization.ENTRY.MINIFIG_LEVEL_TITLE);

            mView.CraftBtn.ButtonTap += OnRequestCraftItem;
            mView.FindGearBtn.ButtonTap += OnFindGearTapped;

            mView.CloseBtn.ButtonTap += (x, y) => RaiseCloseEvent();
            mView.EquipBtn.ButtonTap += OnEquipGear;

            // The Init frame stops the clip, and Finish jumps back to Init and stops. A
            // GotoAndPlay("Start") after crafting therefore plays once and rests on Init.
            mView.GearIcon.GearAnimation.AddFrameScript("Init", (clip) =>
            {
                clip.Stop();
            });

            mView.GearIcon.GearAnimation.AddFrameScript("Finish", (clip) =>
            {
                clip.GotoAndStop("Init");
            });

            SetupList();
            SetupStats();
        }

        /// <summary>
        /// Raised with the store id of the used-by minifig whose list item was tapped.
        /// </summary>
        public event Action<string> OnRequestChangeCharacter;

        /// <summary>
        /// Raised last in OnEquipGear, after the buttons, owned count and stat rows have already
        /// been updated locally.
        /// </summary>
        public event Action<GearItem, MinifigGear.Slots, string> OnGearEquipped;

        /// <summary>
        /// Receives the item shown in the panel and its required count, which is a recipe
        /// component's count when a sub-gear is selected.
        /// </summary>
        public event Action<GearItem, int> OnFindGear;

        public override T Type
        {
            // The double cast unboxes the enum value as T. Unboxing to any other type throws
            // InvalidCastException.
            get { return (T)(Object)MinifigDetailsMenuController.PanelType.Gear; }
        }

        public MinifigGear.Slots TargetSlot { get; private set; }

        private MinifigData TargetMinifig { get; set; }

        private GearItem TargetGear { get; set; }

        private GearData CurrentGearData { get; set; }

        private bool IsMinifigHighEnoughLevelForGear
        {
            // Comparing lifted nullables yields false when either side is null, so a missing
            // minifig, growth, gear or stats reads as not high enough. For example, level 5
            // against a requirement of 10 is false, and level 10 against 10 is true.
            get { return TargetMinifig?.Growth?.Level >= TargetGear?.Stats?.LevelRequirement; }
        }

        /// <summary>
        /// Creates the crafting controller and hides it. Adds the backer, the crafting view and the
        /// panel to the popup layer in that order, then applies anchors and hides instantly, so the
        /// panel starts off-screen with input disabled.
        /// </summary>
        public override void Init()
        {
            mCraftingController = new CraftingSubPanelController(mView, mCraftingView);
            mCraftingController.OnTargetGearChanged += OnItemChangeRequested;
            mCraftingController.Hide();

            var root = UIRootNode.Instance;
            root.AddToLayer(UILayer.Popup, mCraftingBacker);
            root.AddToLayer(UILayer.Popup, mCraftingView);
            root.AddToLayer(UILayer.Popup, mView);

            // Setup the crafting backer
            mCraftingBacker.Graphics.BeginFill(new Color32(0, 0, 0, 50));
            mCraftingBacker.Graphics.DrawRect(UIRootNode.Instance.ScaledBounds);
            mCraftingBacker.Graphics.EndFill();
            mCraftingBacker.TouchTap += OnCraftingBackerTapped;

            // Adjust the backer position to account for the parent panel's position
            var pos = mCraftingBacker.GlobalToLocal(Vector2.Zero);
            mCraftingBacker.X = pos.X;
            mCraftingBacker.Y = pos.Y;

            SetupLayout();
            Hide(false);
        }

        /// <summary>
        /// Anchors the panel and crafting view just below FreemiumBarBtm, with the panel on the
        /// right edge. All four action buttons sit 20 from the bottom, and UsedBy and UnlocksAt sit
        /// 120 and 60 above it.
        /// </summary>
        public void SetupLayout()
        {
            mView.LegoAnchor(VerticalAnchor.TOP, FreemiumBarBtm);
            mView.LegoAnchor(HorizontalAnchor.RIGHT, 0);

            mCraftingView.LegoAnchor(VerticalAnchor.TOP, FreemiumBarBtm);

            mView.CraftBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.EquipBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.FindGearBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.RequestGearBtn.Anchor(VerticalAnchor.BOTTOM, 20);
            mView.UsedBy.Anchor(VerticalAnchor.BOTTOM, 120);
            mView.UnlocksAt.Anchor(VerticalAnchor.BOTTOM, 60);
        }

        /// <summary>
        /// The defaulted parameters let this serve both as the StageResized handler and as a direct
        /// call from Show. The height is the scaled screen height minus FreemiumBarBtm, for example
        /// 1080 − 120 = 960, and it is applied to both backgrounds.
        /// </summary>
        private void ResizePanelToScreen(object sender = null, EventArgs e = null)
        {
            var height = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
            mView.BG.ResizeHeight(height);
            mCraftingView.Backer.BG.ResizeHeight(height);
        }

        #region Event Handles

        /// <summary>
        /// Crafts CurrentGearData.Item once CanCraft(1, true) passes and soft currency covers the
        /// crafting cost. If currency is short, a popup gets only the shortfall: a cost of 500 with
        /// 320 owned asks for 180. After a craft, the view is rebuilt for either the target or the
        /// sub-gear, the gear animation plays, and both the crafting tree and listeners are
        /// refreshed.
        /// </summary>
        private void OnRequestCraftItem(object sender, EventArgs e)
        {
            LogUtils.Assert(CurrentGearData.Item != null, "Current Gear is not set.");
            // The assert only reports, and this check is what actually skips the craft when no
            // item is set.
            if (CurrentGearData.Item != null)
            {
                if(CurrentGearData.Item.CanCraft(1, true))
                {
                    var currency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
                    var cost = CurrentGearData.Item.Stats.CraftingCurrencyCost;
                    if (currency < cost)
                    {
                        long amountNeeded = cost - currency;
                        var notEnoughPopupController = new NotEnoughResourcesPopupController("SoftCurrency", amountNeeded);
                        notEnoughPopupController.PushOnTop();
                    }
                    else
                    {
                        CurrentGearData.Item.Craft();

                        // Crafting the slot's own gear finishes the tree, so the tree collapses,
                        // the backer hides and the full target view is rebuilt. Any other item is
                        // a component and only the sub view refreshes.
                        if (CurrentGearData.Item == TargetGear)
                        {
                            mCraftingController.CollapseAll();
                            mCraftingBacker.Visible = false;
                            SetupTargetGear(TargetMinifig, TargetSlot);
                        }
                        else
                        {
                            SetupSubGear(CurrentGearData);
                        }

                        mView.GearIcon.GearAnimation.GotoAndPlay("Start");

                        mCraftingController.Update();
                        RaiseUpdateEvent();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the UI optimistically before raising OnGearEquipped. Combine(0) runs on each
        /// stat row holding an attribute, and the Equip button is disabled and relabelled. The
        /// owned count shows inventory minus one, clamped at zero, over 1, without reading
        /// inventory again: owning 1 shows "0 / 1". TargetMinifig must be non-null here.
        /// </summary>
        private void OnEquipGear(object sender, EventArgs e)
        {
            mStatControllers.ForEach(c =>
            {
                if (c.TargetAttribute != MinifigAttributeId.NONE)
                {
                    c.Combine(0);
                }
            });
            
            mView.EquipBtn.Disabled = true;
            mView.EquipBtn.TF.SetText(Localization.ENTRY.BTN_EQUIPPED);

            var current = GameMath.Max(0, (int)PlayerProfile.Instance.InventoryData.ItemCount(TargetGear.StoreId) - 1);

            UpdateAmountOwned(current, 1);

            AchievementManager.Instance.UpdateAchievements(ActivitySubType.EquipGear, 1);
            OnGearEquipped?.Invoke(TargetGear, TargetSlot, TargetMinifig.StoreId);
        }

        /// <summary>
        /// Maps 0..1 onto the track's free travel. With the track at X 10 and width 200, and a bar
        /// 50 wide, a percentage of 0.5 gives 10 + 150 × 0.5 = 85.
        /// </summary>
        private void UpdateScrollBarPosition(float percentage)
        {
            var scrollbar = mView.UsedBy.ScrollBar;
            scrollbar.Bar.X = scrollbar.BG.X + (scrollbar.BG.Width - scrollbar.Bar.Width) * percentage;
        }

        /// <summary>
        /// The early return hides the bar for an empty list and avoids dividing by a zero count.
        /// </summary>
        private void UpdateScrollBarWidth()
        {
            var scrollbar = mView.UsedBy.ScrollBar;
            if (mUsedByStoreIds == null || mUsedByStoreIds.Count == 0)
            {
                scrollbar.Visible = false;
                return;
            }

            // The ratio is displayed items to total items. With 3 of 6 shown it is 0.5, and with a
            // list 400 wide over content 600 wide, normalizeBy is about 0.67. The bar then takes
            // min(0.5, 0.67) of the track. It stays visible unless every item is displayed, and
            // overflowing content keeps it visible even then.
            var percentage = ((float) mView.UsedBy.List.GetDisplayedItems().GetCount()) / mUsedByStoreIds.Count;
            percentage = GameMath.Clamp01(percentage);
            var listBounds = mView.UsedBy.List.OuterBounds;
            var itemBounds = mView.UsedBy.List.GetDisplayedItems().GetAlignmentBounds(null);
            var normalizeBy = listBounds.Width / itemBounds.Width;

            scrollbar.Bar.ResizeWidth(GameMath.Min(percentage, normalizeBy) * scrollbar.BG.Width);
            scrollbar.Visible = !(float.IsNaN(percentage) || percentage == 1f) || normalizeBy < 1f;
        }

        /// <summary>
        /// Cancels any pending fade and shows the bar fully, then moves it to the list's scroll
        /// percent.
        /// </summary>
        private void OnTierListScroll(CSScrollEventArgs obj)
        {
            TweenMax.KillAllByTag(kScrollTag);
            mView.UsedBy.ScrollBar.Alpha = 1f;
            UpdateScrollBarPosition(obj.Percent);
        }

        /// <summary>
        /// Fades the bar out after a 500 delay over 500, in the same units as the slide tweens. Any
        /// later scroll cancels the fade through kScrollTag.
        /// </summary>
        private void OnTierListIdle()
        {
            TweenMax.KillAllByTag(kScrollTag);
            TweenLite.To(mView.UsedBy.ScrollBar, 500, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 0f,
            }, kScrollTag);
        }

        /// <summary>
        /// Converts the list index to a minifig store id for listeners. The index is expected to
        /// lie within mUsedByStoreIds.
        /// </summary>
        private void OnItemTapped(MovieClip sender, int index)
        {
            LogUtils.Assert(mUsedByStoreIds.Count >= index, string.Format("Index out of bounds. {0}is greater than the total number of items stored.", index));
            OnRequestChangeCharacter?.Invoke(mUsedByStoreIds[index]);
        }

        /// <summary>
        /// Uses CurrentGearData, not TargetGear, so while a recipe component is selected it reports
        /// that component and its required count.
        /// </summary>
        private void OnFindGearTapped(object sender, EventArgs e)
        {
            if (CurrentGearData.Item != null)
            {
                OnFindGear?.Invoke(CurrentGearData.Item, CurrentGearData.Required);
            }
        }

        /// <summary>
        /// List callback that fills one UsedByItem for an index. It assumes the minifig is
        /// unlocked, since minifigData is dereferenced directly. Star and gear frames are one below
        /// rank and gear level: rank 3 selects frame 2.
        /// </summary>
        private void OnItemSet(MovieClip sender, int index)
        {
            var storeId = mUsedByStoreIds[index];
            var minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
            var configItem = GameDatabase.Instance?.TryGetMinifigItem(storeId);
            var item = sender as UsedByItem;
            var calculator = GameDatabase.Instance.GetMinifigAttributesCalculator(storeId);
            item.MinifigLevelTF.SetText(minifigData.Growth.Level);
            item.PowerTF.SetText(calculator.GetPowerLevel(minifigData.Growth));
            item.MinifigHead.SwapImage(configItem.GetFullBustImagePath(), UIUtils.MovieClipScaleMode.None);
            item.Stars.GotoAndStop(minifigData.Growth.Rank - 1);
            item.Gear.GotoAndStop(minifigData.Growth.Gear.Level - 1);
        }

        /// <summary>
        /// Called when the crafting tree selects an item. The slot's own gear restores the full
        /// target view, which also resets CurrentGearData with Required 1. Any other item becomes
        /// the sub-gear with its required count. The craft button then shines only if it is
        /// visible, enabled and affordable.
        /// </summary>
        private void OnItemChangeRequested(GearItem item, int required)
        {
            if (item.StoreId == TargetGear?.StoreId)
            {
                SetupTargetGear(TargetMinifig, TargetSlot);
            }
            else
            {
                CurrentGearData = new GearData()
                {
                    Item = item,
                    Required = required,
                };

                SetupSubGear(CurrentGearData);
            }

            var currency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            var cost = CurrentGearData.Item.Stats.CraftingCurrencyCost;
            var hasEnough = currency >= cost;

            if (mView.CraftBtn.Visible && !mView.CraftBtn.Disabled && hasEnough)
                mView.CraftBtn.PlayShineAnimation(180, true);
        }

        /// <summary>
        /// Runs only at the end of an animated Show. It opens the crafting window when the slot is
        /// empty, gear exists, the minifig meets the level, none is owned and the gear has a
        /// recipe.
        /// </summary>
        private void OnShowComplete(ITween tween, object param)
        {
            if (!TargetMinifig.Growth.Gear.IsGearEquipped(TargetSlot))
            {
                var profile = PlayerProfile.Instance;
                if (TargetGear != null &&
                    IsMinifigHighEnoughLevelForGear &&
                    profile.InventoryData.ItemCount(TargetGear.StoreId) == 0)
                {
                    if (TargetGear.Stats.Recipe.Count > 0)
                    {
                        ShowCraftingWindow(TargetGear);
                    }
                }
            }
        }

        private void OnCraftingBackerTapped(object sender, TouchEventArgs touchEvent)
        {
            RaiseCloseEvent();
        }

        #endregion

        #region SidePanelControllerBase overrides

        /// <summary>
        /// Intentionally empty. The panel needs a slot, so callers use the two-argument overload.
        /// </summary>
        public override void SetData(string storeId)
        {
        }

        /// <summary>
        /// Resolves only unlocked minifigs. When the lookup fails, an error is logged and the view
        /// keeps its previous content, but TargetMinifig is left null and TargetSlot updated.
        /// </summary>
        public void SetData(string storeId, MinifigGear.Slots slot)
        {
            TargetMinifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
            TargetSlot = slot;

            if (TargetMinifig == null)
            {
                LogUtils.Error("This really shouldn't be called on a locked minifig. Unless design was changed. Please verify.");
            }
            else
            {
                SetupTargetGear(TargetMinifig, TargetSlot);
            }
        }

        /// <summary>
        /// The backer height is 38 per row plus one header row, capped at six rows: 3 attributes
        /// give 38 × 4 = 152. All rows are cleared first, so an empty dictionary leaves every row
        /// blank. Attributes fill rows in dictionary order, and the count must not exceed
        /// mStatControllers. Current values come from a fresh lookup of the minifig's growth.
        /// </summary>
        public void SetStats(Dictionary<MinifigAttributeId, int> attributes)
        {
            mView.StatModBacker.ResizeHeight(38f * (Math.Min(attributes.Count, 6) + 1));
            
            var calculator = GameDatabase.Instance.GetMinifigAttributesCalculator(TargetMinifig.StoreId);
            MinifigData data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(TargetMinifig.StoreId);
            var currentStats = calculator.GetAttributes(data.Growth);
            
            mStatControllers.ForEach(c => c.Clear());
            
            if (attributes.Count == 0)
            {
                return;
            }

            var index = 0;
            attributes.ForEach(kvp =>
            {
                var controller = mStatControllers[index];
                controller.SetData(kvp.Key, kvp.Value, (int)currentStats[kvp.Key]);
                index++;
            });
        }

        /// <summary>
        /// Uses the viewport width as the off-screen X. Animated hides keep input enabled until the
        /// 250 tween completes, and only then run the callback. IsVisible, the crafting window
        /// reset and the resize unsubscribe all happen at once, before an animated hide finishes.
        /// </summary>
        public override void Hide(bool animate, Action callback = null)
        {
            var sb = UIRootNode.Instance.LocalViewport;
            var bottomBarHeight = 0f;
            if (FreemiumBarController.Instance != null)
            {
                bottomBarHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                sb.Height -= bottomBarHeight;
            }

            var initX = sb.Width;
            
            TweenMax.KillAllByTag(kTweenTag);
            if (animate)
            {
                TweenLite.To(mView, 250, new TweenLiteArgs
                {
                    X = initX,
                    Alpha = 0f,
                    OnComplete = (_x, _y) =>
                    {
                        mView.MouseEnabled = false;
                        mView.MouseChildren = false;
                        callback?.Invoke();
                    }
                }, kTweenTag);
            }
            else
            {
                mView.X = initX;
                mView.Alpha = 0f;
                mView.MouseEnabled = false;
                mView.MouseChildren = false;
                callback?.Invoke();
            }

            IsVisible = false;
            HideCraftingWindow();
            mCraftingController.Clear();
            mView.Stage.StageResized -= ResizePanelToScreen;
        }

        /// <summary>
        /// finalX keeps the panel's right edge at the right inset: 1920 − 520 − 0 = 1400. The
        /// animated path first calls Hide(false), whose callback runs synchronously, to snap the
        /// panel off-screen and transparent before sliding in. That inner Hide clears input,
        /// IsVisible and the resize handler, so the lines after this branch must restore them. An
        /// instant Show never calls OnShowComplete, so it never auto-opens the crafting window.
        /// </summary>
        public override void Show(bool animate, Action callback = null)
        {
            var sb = UIRootNode.Instance.LocalViewport;
            var bottomBarHeight = 0f;
            if (FreemiumBarController.Instance != null)
            {
                bottomBarHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                sb.Height -= bottomBarHeight;
            }

            var finalX = sb.Width - kPanelWidth - LayoutUtils.GetInsets().Right;

            TweenMax.KillAllByTag(kTweenTag);
            if (animate)
            {
                Hide(false, ()=>
                {
                    TweenLite.To(mView, 250, new TweenLiteArgs
                    {
                        X = finalX,
                        Alpha = 1,
                        OnComplete = (tween, param) =>
                        {
                            OnShowComplete(tween, param);
                            callback?.Invoke();
                        }
                    }, kTweenTag);
                });
            }
            else
            {
                mView.X = finalX;
                mView.Alpha = 1f;
                callback?.Invoke();
            }

            mView.MouseEnabled = true;
            mView.MouseChildren = true;

            IsVisible = true;

            mView.Stage.StageResized += ResizePanelToScreen;
            ResizePanelToScreen();
        }

        /// <summary>
        /// Undoes the layer additions from Init and the resize subscription from Show.
        /// </summary>
        public override void OnDestroy()
        {
            mView.Stage.StageResized -= ResizePanelToScreen;

            var root = UIRootNode.Instance;
            root.RemoveFromLayer(UILayer.Popup, mView);
            root.RemoveFromLayer(UILayer.Popup, mCraftingBacker);
            root.RemoveFromLayer(UILayer.Popup, mCraftingView);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves the slot's gear and resets CurrentGearData to it with Required 1. With a recipe
        /// and CanEquip, Craft is visible only when none is owned and the slot is empty. Craft is
        /// disabled unless CanCraft(1, true) passes, and labelled Craft All when CanCraft(1, false)
        /// fails. Otherwise Find Gear appears when the level is met, none is owned and the slot is
        /// empty. A missing gear definition opens a popup instead, and closing it closes the panel.
        /// </summary>
        private void SetupTargetGear(MinifigData data, MinifigGear.Slots slot)
        {
            var storeId = data.StoreId;
            TargetGear = MinifigGearUtils.GetGearItem(storeId, slot);
            
            CurrentGearData = new GearData()
            {
                Item = TargetGear,
                Required = 1
            };

            if (TargetGear != null)
            {
                SetupPanel(TargetGear, 1);

                var amountOwned = PlayerProfile.Instance.InventoryData.ItemCount(TargetGear.StoreId);
                var isEquipped = TargetMinifig.Growth.Gear.IsGearEquipped(slot);
                var canEquip = TargetGear.CanEquip(storeId);
                var copperBrickImage = GameDatabase.Instance?.TryGetCurrencyItem("SoftCurrency")?.GetFullImagePathWithStroke();
                mView.CraftBtn.NameTF.SetText(TargetGear.CanCraft(1, false)
                    ? Localization.ENTRY.BUTTON_CRAFT
                    : Localization.ENTRY.BUTTON_CRAFT_ALL);

                if (canEquip && TargetGear.Stats.Recipe.Count > 0)
                {
                    // If any step of the localization chain is null, the string concatenation adds
                    // nothing, leaving only the image tag.
                    mView.CraftBtn.AmountTF.SetText($"<img style=\"vertical-align:top;\" src=\"{copperBrickImage}\" width=\"45\", height=\"53\"> " + GameApplication.Instance?.World?.GetLocalization()?.FormatNumber(TargetGear.GetCurrentCost(1)));
                    mView.CraftBtn.Visible = amountOwned == 0 && !isEquipped;
                    mView.CraftBtn.Disabled = !TargetGear.CanCraft(1, true);
                    mView.FindGearBtn.Visible = false;
                }
                else
                {
                    mView.CraftBtn.Visible = false;
                    mView.FindGearBtn.Visible = IsMinifigHighEnoughLevelForGear && amountOwned == 0 && !isEquipped;
                }

                mView.EquipBtn.Disabled = isEquipped;
                // && binds tighter than ||, so Equip shows when the gear is owned and equippable,
                // or already equipped.
                mView.EquipBtn.Visible = amountOwned > 0 && canEquip || isEquipped;
                
                if (mView.EquipBtn.Visible && !mView.EquipBtn.Disabled) mView.EquipBtn.PlayShineAnimation(180, true);
                
                mView.UnlocksAt.Visible = !IsMinifigHighEnoughLevelForGear;
                mView.UnlocksAt.Level.RequirementTF.SetText(TargetGear.Stats.LevelRequirement);
                
                mView.EquipBtn.TF.SetText(isEquipped ? Localization.ENTRY.BTN_EQUIPPED : Localization.ENTRY.BTN_EQUIP);
                
                mView.UsedBy.Visible = IsMinifigHighEnoughLevelForGear;

                AnimateInGear();
            }
            else
            {
                LockedPopupController lockedPopupController = new LockedPopupController();
                lockedPopupController.PushOnTop();
                lockedPopupController.SetTitle("TODO");
                lockedPopupController.SetDescription($"No Gear Json setup for {storeId}.");
                lockedPopupController.SetButtonText(Localization.ENTRY.BUTTON_OK);
                lockedPopupController.OnClose += RaiseCloseEvent;
            }
        }

        /// <summary>
        /// Shows a recipe component. Craft is visible whenever the component has a recipe, with no
        /// owned or equipped checks, and it shows the raw CraftingCurrencyCost rather than
        /// GetCurrentCost. Without a recipe, Find Gear always shows. Equip is always hidden in this
        /// mode.
        /// </summary>
        private void SetupSubGear(GearData data)
        {
            SetupPanel(data.Item, data.Required);

            var amountOwned = PlayerProfile.Instance.InventoryData.ItemCount(data.Item.StoreId);

            if (data.Item.Stats.Recipe.Count > 0)
            {
                var copperBrickImage = GameDatabase.Instance?.TryGetCurrencyItem("SoftCurrency")?.GetFullImagePathWithStroke();
                mView.CraftBtn.NameTF.SetText(Localization.ENTRY.BUTTON_CRAFT);
                mView.CraftBtn.AmountTF.SetText($"<img style=\"vertical-align:top;\" src=\"{copperBrickImage}\" width=\"45\", height=\"53\"> {data.Item.Stats.CraftingCurrencyCost}");
                mView.CraftBtn.Visible = true;
                mView.CraftBtn.Disabled = !data.Item.CanCraft(1, true);
                mView.FindGearBtn.Visible = false;
            }
            else
            {
                mView.CraftBtn.Visible = false;
                mView.FindGearBtn.Visible = true;
            }

            mView.EquipBtn.Visible = false;

            AnimateInGear();
        }

        /// <summary>
        /// Shared by target and sub-gear views. The collectible placeholder is cleared before the
        /// new clip is swapped in. The used-by ids are rebuilt without the target minifig, which
        /// must be non-null. The list length must be set before UpdateScrollBarWidth reads the
        /// displayed items, and the bar then resets to the start. Gear without stats passes an
        /// empty dictionary, which blanks all stat rows.
        /// </summary>
        private void SetupPanel(GearItem item, int requiredAmount)
        {
            CollectibleClipUtils.ClearCollectibleInPlaceholder(mView.GearIcon.Placeholder.ItemPlaceholder);
            CollectibleClipUtils.SwapCollectibleClip(mView.GearIcon.Placeholder.ItemPlaceholder, item.StoreId);

            mView.GearItemTF.SetText(item.LocSingular);
            
            mView.FindGearBtn.Highlighted = true;
            mView.RequestGearBtn.Visible = false;

            mUsedByStoreIds = MinifigGearUtils.GetMinifigsBySharedGear(item.StoreId).Where(x => x != TargetMinifig.StoreId).ToList();

            mView.UsedBy.List.DataLength = mUsedByStoreIds.Count;
            UpdateScrollBarWidth();
            UpdateScrollBarPosition(0f);

            var amountOwned = (int)PlayerProfile.Instance.InventoryData.ItemCount(item.StoreId);

            UpdateAmountOwned(amountOwned, requiredAmount);
            SetStats(MinifigGearUtils.GetGearStats(item.StoreId)?.Attributes ?? new Dictionary<MinifigAttributeId, int>());
        }

        /// <summary>
        /// Looks up clips Stat01 to Stat06. A missing clip is logged and skipped, so fewer than six
        /// controllers can exist.
        /// </summary>
        private void SetupStats()
        {
            mStatControllers.Clear();

            var testBoxes = new List<GearDetailsStatsItem>();
            for (var i = 1; i <= 6; i++)
            {
                var stat = mView.GetChildByName<GearDetailsStatsItem>($"Stat0{i}");
                LogUtils.Assert(stat != null, $"Unable to find Flash clip with name of Stat0{i}");
                if (stat != null)
                {
                    mStatControllers.Add(new StatController(stat));
                }
            }
        }

        /// <summary>
        /// Sets up the virtualized used-by list with UsedByItem cells in a horizontal layout, and
        /// routes its fill, tap, scroll and idle callbacks to this controller.
        /// </summary>
        private void SetupList()
        {
            var list = mView.UsedBy.List;

            var itemType = typeof(UsedByItem);

            list.Init(itemType, new HorizontalLayout { HSpacing = -6 }, true);
            mView.UsedBy.List.OnItemSet += OnItemSet;
            mView.UsedBy.List.OnItemTapped += OnItemTapped;
            mView.UsedBy.List.OnScroll += OnTierListScroll;
            mView.UsedBy.List.OnIdle += OnTierListIdle;
        }

        /// <summary>
        /// Requirement met means current &gt;= required. That selects the Full frame, a different
        /// text color and half alpha. Otherwise the Empty frame shows at full alpha. For example, 0
        /// / 1 is Empty and 2 / 1 is Full.
        /// </summary>
        private void UpdateAmountOwned(int current, int required)
        {
            var color = ColorUtils.Color32FromRGB((uint)(current >= required ? 0x14002d : 0xff4e00));

            mView.OwnedCount.GotoAndStop(current >= required ? kFrameLabelFull : kFrameLabelEmpty);
            mView.OwnedCount.TF.TextColor = (uint) (current >= required ? 0x14002d : 0xffffff);
            mView.OwnedCount.TF.SetText($"<font color=\"{color}\">{current}</font> / {required}");
            mView.OwnedCount.TF.Alpha = current >= required ? 0.5f : 1f; // Dim it
        }

        /// <summary>
        /// Shows the backer and shadow. The crafting controller is hidden before SetData, then the
        /// tree expands to the required component.
        /// </summary>
        private void ShowCraftingWindow(GearItem item)
        {
            mCraftingBacker.Visible = true;
            mView.BGShadow.Visible = true;

            mCraftingController.Hide();
            mCraftingController.SetData(item);
            mCraftingController.ExpandToRequiredComponent();
        }

        /// <summary>
        /// Hides both layers ShowCraftingWindow shows and hides the crafting controller, without
        /// clearing its data.
        /// </summary>
        private void HideCraftingWindow()
        {
            mCraftingBacker.Visible = false;
            mView.BGShadow.Visible = false;
            mCraftingController.Hide();
        }

        /// <summary>
        /// Pops the icon of the placeholder's "Collectible" child to 1.3 times its current scale
        /// over 250 with ease-out, then back with ease-in. Starting from scale 1, it goes 1 → 1.3 →
        /// 1. Killing kTweenTag first also stops any panel slide tween still running.
        /// </summary>
        private void AnimateInGear()
        {
            TweenMax.KillAllByTag(kTweenTag);

            var collectibleClip = mView.GearIcon.Placeholder.ItemPlaceholder.GetChildByName<CollectibleClip>("Collectible");
            var gearIcon = collectibleClip.Icon;

            var initScale = gearIcon.ScaleX;

            TweenLite.To(gearIcon, 250, new TweenLiteArgs
            {
                ScaleX = initScale * 1.3f,
                ScaleY = initScale * 1.3f,
                Ease = Easing.Quadratic.EaseOut,
                OnComplete = (tween, args) =>
                {
                    TweenLite.To(gearIcon, 250, new TweenLiteArgs
                    {
                        ScaleX = initScale,
                        ScaleY = initScale,
                        Ease = Easing.Quadratic.EaseIn,
                    }, kTweenTag);
                }
            }, kTweenTag);
        }

        #endregion
    }
}
