/*
 * Runs a team-selection screen in which the player fills 3D minifig slots, an optional guest slot
 * and a set slot before starting a battle. The owned minifigs, guild-shared guests and sets are
 * first filtered by the battle's restrictions into pools. The "available" lists are those pools
 * minus whatever the slots already hold. Setup data can arrive before or after OnSetupView: it is
 * stored, then applied once the room, slot controllers and camera exist. Taps are raycast onto
 * slots, which open or close a shared item list with a camera pitch tween. After every change
 * UpdateUIElements recomputes slot enabling, the battle button, the requirement text and the total
 * power.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Components.UI.Data;
using Game.Utils;
using SwfInterface;

using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using System.Collections;
using Ixtarex.Engine.UI.Controls;
using Common;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfInterface.TeamSelection.SwfTeamSelectionMenuView))]
    public class TeamSelectionMenuController : MenuController
    {
        private const string kTemplatePlaceholderName = "placeholder";
        /// <summary>
        /// Child names walked in the room hierarchy: the background node, then the positions node
        /// under it, whose children are the minifig slots and the guest spot.
        /// </summary>
        private const string kTemplateSelectionBackground = "SelectionScreenBackground";
        private const string kTemplateMinifigPosition = "MinifigPositions";

        /// <summary>
        /// Duration in milliseconds for list and info-bar animations; the camera tween divides by
        /// 1000, so 150 becomes 0.15 seconds.
        /// </summary>
        private const int kAnimationTimeMS = 150;
        /// <summary>
        /// Top-anchor endpoints that the open and close tween progress callbacks interpolate
        /// between, closed to open or the reverse.
        /// </summary>
        private const float kSetTopAnchorWhileClosed = 250f;
        private const float kSetTopAnchorWhileOpen = 150f;

        /// <summary>
        /// IsEligibleForGuest compares the profile's shared-minifig usage count against this value,
        /// so the guild route to a guest closes once the count reaches 3.
        /// </summary>
        public const int kMaxSharedMinifigsUsed = 3;

        /// <summary>
        /// The view cast in OnSetupView, anchored to the bottom-right corner. It carries the battle
        /// button, the power texts and the requirements panel.
        /// </summary>
        private SwfInterface.TeamSelection.SwfTeamSelectionMenuView mBottomRightBar;
        private BottomLeftController mBottomLeftController = new BottomLeftController();

        /// <summary>
        /// Created in SetupSetController during OnSetupView, so SelectedSetId and Cleanup need the
        /// view to have been set up first.
        /// </summary>
        private TeamSelection3dSetController mSetController;
        private TeamSelectionItemListController mItemSelectorController = new TeamSelectionItemListController();
        private InformationViewController mInfoController = new InformationViewController();
        private MinifigSelectionData mData;

        /// <summary>
        /// One controller per room child whose name contains "Minifig". The count is the team
        /// capacity, and in Pvp it is also the number of minifigs required.
        /// </summary>
        private List<TeamSelection3dMinifigController> mMinifigControllers = new List<TeamSelection3dMinifigController>();
        /// <summary>
        /// Declared as the base slot type but built as the guest subtype in
        /// SetupMinifigControllers. OnMinifigClearRequested tests that subtype to choose the guest
        /// list.
        /// </summary>
        private TeamSelection3dMinifigController mGuestMinifigController;

        /// <summary>
        /// Store ids of the slots marked Ready at the last TrySaveReadiedTeam call; SaveToAPManager
        /// resolves these into minifig data.
        /// </summary>
        public List<string> ReadiedTeam { get; private set; } = new List<string>();

        /// <summary>
        /// Restriction-filtered pools rebuilt by SetupList. The "available" methods subtract the
        /// current selections from these pools without changing them.
        /// </summary>
        private List<SelectionMinifigUIData> mAllMinifigs = new List<SelectionMinifigUIData>();
        private List<GuestMinifigData> mAllGuestMinifigs = new List<GuestMinifigData>();
        private List<SetUIData> mAllSets = new List<SetUIData>();

        private GameObject mMinifigContainer;
        private CameraComponent mCamera;

        /// <summary>
        /// Set at the end of OnSetupView and cleared by Cleanup. Setup reads it to decide whether
        /// it can apply data immediately.
        /// </summary>
        private bool mViewReady = false;
        /// <summary>
        /// True while a camera tween runs. The Try methods and the clear button skip starting a new
        /// animation while it is set.
        /// </summary>
        private bool mAnimating = false;

        /// <summary>
        /// Closed-list camera pose with a pitch of -2 degrees, against -4.5 for the open pose.
        /// SetupCamera copies the camera's current position into both poses, so tweening between
        /// them changes only the pitch.
        /// </summary>
        private Transform mClosedCameraState = new Transform()
        {
            Rotation = Quaternion.FromYawPitchRoll(
                Angle.Zero,
                Angle.FromDegrees(-2f),
                Angle.Zero
            )
        };
        private Transform mOpenCameraState = new Transform()
        {
            Rotation = Quaternion.FromYawPitchRoll(
                Angle.Zero,
                Angle.FromDegrees(-4.5f),
                Angle.Zero
            )
        };

        /// <summary>
        /// Raised only after the battle button's save succeeds.
        /// </summary>
        public event Action OnStartButtonClicked;

        /// <summary>
        /// Null when the guest slot is empty or when its data is not GuestMinifigData.
        /// Available-list filtering and the power total both read it.
        /// </summary>
        public GuestMinifigData SelectedGuest => mGuestMinifigController?.ItemData as GuestMinifigData;

        public string SelectedSetId => mSetController.SelectedSetId;

        /// <summary>
        /// Stores the data either way. If the view is already up, the pools are rebuilt before the
        /// data is applied, because selecting saved minifigs looks them up in the rebuilt pools.
        /// Otherwise OnSetupView applies the stored data later.
        /// </summary>
        public void Setup(MinifigSelectionData data)
        {
            this.mData = data;

            if (mViewReady)
            {
                SetupList();
                SetupPassedData(mData);
            }
        }

        /// <summary>
        /// Needs OnSetupView to have run, since the set and guest controllers are created there.
        /// Clearing mViewReady makes a later Setup only store its data until the view is set up
        /// again.
        /// </summary>
        public void Cleanup()
        {
            mBottomLeftController.Cleanup();
            mItemSelectorController.Cleanup();
            mSetController.Cleanup();
            mInfoController.Cleanup();

            mMinifigControllers.ForEach(c => c.Destroy());
            mGuestMinifigController.Destroy();

            InputManagerComponent.Instance.TouchEventCallback -= OnTouchEvent;

            mViewReady = false;
        }

        /// <summary>
        /// If the list is already showing or a tween is running, the slot overlays are only
        /// repositioned and no second animation starts. The default of 1 ms makes the animation
        /// practically instant.
        /// </summary>
        public void TryAnimateOpenList(int durationMS = 1)
        {
            if (!mItemSelectorController.IsHidden || mAnimating)
            {
                mMinifigControllers.ForEach(c => c.UpdateUIPosition());
                mGuestMinifigController.UpdateUIPosition();
            }
            else
                AnimateOpenList(durationMS);
        }

        /// <summary>
        /// Mirror of TryAnimateOpenList: it closes only when the list is visible and no tween is
        /// running, and otherwise just repositions the slot overlays.
        /// </summary>
        public void TryAnimateCloseList(int durationMS = 1)
        {
            if (mItemSelectorController.IsHidden || mAnimating)
            {
                mMinifigControllers.ForEach(c => c.UpdateUIPosition());
                mGuestMinifigController.UpdateUIPosition();
            }
            else
                AnimateCloseList(durationMS);
        }

        /// <summary>
        /// The set slot expands first, then the camera tweens from the closed pitch to the open
        /// pitch. The item list is shown only in the completion callback, once the camera has
        /// settled, and mAnimating is cleared last.
        /// </summary>
        public void AnimateOpenList(int durationMS = 1)
        {
            mAnimating = true;
            mSetController.TrySetCollapsedState(false, durationMS);

            // Reuses the tween component already on the camera object, or adds one, so repeated
            // animations share a single component.
            var camAnim = mCamera.GameObject.GetOrAddComponent<TweenTransformAction>();
            camAnim?.StartTween(
                new TweenTransform(mClosedCameraState),
                new TweenTransform(mOpenCameraState),
                durationMS / 1000f,
                () =>
            {
                // Every overlay is refreshed after the list appears so that it matches the
                // camera's final pose.
                mItemSelectorController.Show(durationMS);
                mSetController.UpdateUIPosition();
                mItemSelectorController.UpdateUIPosition();
                mMinifigControllers.ForEach(c => c.UpdateUIPosition());
                mGuestMinifigController.UpdateUIPosition();
                mAnimating = false;
            },
            null,
            (progress) =>
            {
                var setOffset = GameMath.Lerp(kSetTopAnchorWhileClosed, kSetTopAnchorWhileOpen, progress);
                // Runs on each tween step so that the screen-space overlays follow the 3D slots
                // while the camera pitch changes.
                mSetController.UpdateUIPosition();
                mItemSelectorController.UpdateUIPosition();
                mMinifigControllers.ForEach(c => c.UpdateUIPosition());
                mGuestMinifigController.UpdateUIPosition();
            });
        }

        /// <summary>
        /// The reverse order of AnimateOpenList: the list hides at once, the set slot collapses,
        /// then the camera tweens from the open pitch back to the closed pitch. The overlays are
        /// refreshed again when the tween ends.
        /// </summary>
        public void AnimateCloseList(int durationMS = 1)
        {
            mAnimating = true;
            mItemSelectorController.Hide(durationMS);
            mSetController.TrySetCollapsedState(true, durationMS);
            var camAnim = mCamera.GameObject.GetOrAddComponent<TweenTransformAction>();
            camAnim?.StartTween(
                new TweenTransform(mOpenCameraState),
                new TweenTransform(mClosedCameraState),
                durationMS / 1000f,
                () =>
                {
                    mMinifigControllers.ForEach(c => c.UpdateUIPosition());
                    mGuestMinifigController.UpdateUIPosition();
                    mSetController.UpdateUIPosition();
                    mAnimating = false;
                },
                null,
                (progress) =>
                {
                    var setOffset = GameMath.Lerp(kSetTopAnchorWhileOpen, kSetTopAnchorWhileClosed, progress);
                    // Per-step refresh that keeps the overlays attached to the moving 3D objects
                    // during the close tween.
                    mSetController.UpdateUIPosition();
                    mItemSelectorController.UpdateUIPosition();
                    mMinifigControllers.ForEach(c => c.UpdateUIPosition());
                    mGuestMinifigController.UpdateUIPosition();
                });
        }

        /// <summary>
        /// Shows the restriction info bar over the standard animation time.
        /// </summary>
        public void ShowInfoBar()
        {
            mInfoController?.Show(kAnimationTimeMS);
        }

        public void HideInfoBar()
        {
            mInfoController?.Hide(kAnimationTimeMS);
        }

        /// <summary>
        /// The order matters. The view and the sub-controllers are configured and hooked up first.
        /// Then the room is fetched and the slots, set and camera are built from it, the pools are
        /// generated, and the stored data is applied. The battle button starts disabled;
        /// UpdateUIElements inside SetupPassedData enables it once the team is ready.
        /// </summary>
        protected override void OnSetupView(UserInterface.IUIView view)
        {
            mBottomRightBar = view as SwfInterface.TeamSelection.SwfTeamSelectionMenuView;
            mBottomRightBar.LegoAnchor(HorizontalAnchor.RIGHT, 0, true);
            mBottomRightBar.LegoAnchor(VerticalAnchor.BOTTOM, 0, true);

            mBottomRightBar.Btn.TF.SetText(Localization.CAMPAIGNS.BUTTON_BATTLE);
            mBottomRightBar.Btn.Disabled = true;
            mBottomRightBar.TeamPowerTF.SetText(Localization.ENTRY.TEAM_POWER);
            mBottomRightBar.RequirementsPanel.TF.VAlign = TextFormatVAlign.BOTTOM;

            mBottomLeftController.Setup();
            mItemSelectorController.Setup();
            mInfoController.Setup();

            mBottomRightBar.Btn.ButtonTap += OnStartBattleTapped;
            mBottomLeftController.OnClearTapped += OnClearButtonTapped;
            mItemSelectorController.OnFilterRequested += OnFilterRequested;
            mItemSelectorController.OnSortRequested += OnFilterRequested;
            mItemSelectorController.OnItemSelected += OnItemTapped;

            // Stage taps are raycast against the 3D slots in OnTouchEvent. Cleanup removes this
            // handler.
            InputManagerComponent.Instance.TouchEventCallback += OnTouchEvent;

            // Room instance that holds the slot objects, the set position and the selection
            // camera. Every later lookup walks its children.
            mMinifigContainer = MultiPurposeRoomController.Instance.GetOrAddRoom(
                CampaignManagerComponent.Instance.SelectionRoomTemplate,
                MultiPurposeRoomController.Instance.TeamSelectionRoomTemplate);

            SetupMinifigControllers(mMinifigContainer);
            SetupSetController(GetSetObject());
            SetupCamera();
            SetupList();

            // With an empty owned pool, every slot that is not Ready is disabled before the data
            // is applied.
            if (GetAvailableMinifigs().Count == 0)
            {
                DisableUnusableMinifigs();
            }

            SetupPassedData(mData);

            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.TeamLoadout);
            // Set last, so that a Setup call only applies data once everything above exists.
            mViewReady = true;
        }

        /// <summary>
        /// Sizes the item list to the screen width minus a margin and twice the horizontal insets.
        /// While a set is selected, the list also leaves room for the set view and its arrow.
        /// Example with no set, a width of 1000 and insets of 20 and 20: 1000 - 80 - 80 = 840.
        /// </summary>
        private void RefreshItemSelectorWidth()
        {
            var bounds = UIRootNode.Instance.ScaledBounds;
            var insets = LayoutUtils.GetInsets();
            if (string.IsNullOrEmpty(mSetController.SelectedSetId))
            {
                mItemSelectorController.SetWidth(bounds.Width - 80 - 2 * (insets.Left + insets.Right));
            }
            else
            {
                mItemSelectorController.SetWidth(bounds.Width - 40 - mSetController.View.Width - mItemSelectorController.View.SetArrow.Width - 2 * (insets.Left + insets.Right));
            }
        }

        /// <summary>
        /// Casts a world line from the screen point through the main camera. It returns the first
        /// slot object, in controller order rather than by distance, that has a touch collider hit
        /// by the line.
        /// </summary>
        private bool TryGetMinifigFromRaycast(Vector2 screenPosition, out GameObject minifigGO)
        {
            World world = GameApplication.Instance.World;

            var camera = world.MainCamera;

            Line3 line = camera.ScreenToWorld(screenPosition);
            minifigGO = mMinifigControllers.Select(c => c.Target)
                .Where(c => c.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(line)))
                .FirstOrDefault();

            //There isn't a great way to check if you hit anything, so.
            return minifigGO != null;
        }

        /// <summary>
        /// Tests only the guest spot object. A missing "Guest" child triggers an assertion and
        /// gives a miss.
        /// </summary>
        private bool TryGetGuestFromRaycast(Vector2 screenPosition, out GameObject minifigGO)
        {
            World world = GameApplication.Instance.World;

            var camera = world.MainCamera;

            var target = GetGuestObject();

            LogUtils.Assert(target != null, "Something went wrong, GuestPosition not set or is invalid.");

            if (target != null)
            {
                Line3 line = camera.ScreenToWorld(screenPosition);
                minifigGO = target.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(line)) ? target : null;
            }
            else
            {
                minifigGO = null;
            }

            //There isn't a great way to check if you hit anything, so.
            return minifigGO != null;
        }

        /// <summary>
        /// Pvp requires every slot to be filled. Otherwise the restriction's count is used, or 1
        /// when there are no restrictions; for example 5 slots in Pvp require 5 minifigs.
        /// </summary>
        private int GetNumRequiredMinifigs()
        {
            return mData.QuestType == "Pvp" ? mMinifigControllers.Count : mData.Restrictions?.NumMinifigsRequired ?? 1;
        }

        /// <summary>
        /// The owned pool minus the ids already in slots and the guest's id, ordered strongest
        /// first. SetupPassedData relies on this order when it auto-fills the top picks.
        /// </summary>
        private List<SelectionMinifigUIData> GetAvailableMinifigs()
        {
            var selectedIds = mMinifigControllers?.Select(c => c.StoreId).ToList();
            return mAllMinifigs.Where(mf => !selectedIds.Contains(mf.StoreId) && mf.StoreId != SelectedGuest?.StoreId).OrderByDescending(mf => mf.Power).ToList();
        }

        /// <summary>
        /// Starts from the guest pool minus current selections. Then it removes any guest whose
        /// owner's entry in the profile's shared-minifig map already lists that store id.
        /// </summary>
        private List<GuestMinifigData> GetAvailableGuests()
        {
            var selectedIds = mMinifigControllers?.Select(c => c.StoreId).ToList();
            var returnList = mAllGuestMinifigs.Where(mf => !selectedIds.Contains(mf.StoreId) && mf.StoreId != SelectedGuest?.StoreId).ToList();

            //exclude already selected minifigs from exhausted guild members.
            var cpd = PlayerProfile.Instance.CampaignProfileData;
            // The map is keyed by owner credentials, so the same store id shared by a different
            // member stays available.
            returnList = returnList.Where(mf => !cpd.SharedMinifigIds.ContainsKey(mf.PlayerCredentials) || !cpd.SharedMinifigIds[mf.PlayerCredentials].Contains(mf.StoreId)).ToList();

            return returnList;
        }

        private List<SetUIData> GetAvailableSets()
        {
            // Every set in the pool except the one currently in the set slot.
            return mAllSets.Where(set => set.StoreId != mSetController.SelectedSetId).ToList();
        }

        /// <summary>
        /// Places the minifig in the first slot with no item data. It does nothing, after an
        /// assertion, when the id is not in the available list (already placed or filtered out) or
        /// when no slot is empty.
        /// </summary>
        private void SelectMinifig(string storeId, bool isFromSaved)
        {
            var emptyPosition = mMinifigControllers.Find(x => x.ItemData == null);
            var target = GetAvailableMinifigs().Find(x => x.StoreId == storeId);

            LogUtils.Assert(target != null, "Minifig with storeId of $" + storeId + " is not available to be placed.");

            if (target == null) return;

            LogUtils.Assert(emptyPosition != null, "No slot available to place minifig " + storeId + ".");

            emptyPosition?.SetData(target, isFromSaved);
        }

        /// <summary>
        /// Required minifigs survive this, because TryClearMinifig refuses to clear them.
        /// </summary>
        private void ClearSelectedMinifigs()
        {
            foreach (var minifig in mMinifigControllers)
                TryClearMinifig(minifig);
        }

        /// <summary>
        /// Returns false and leaves the slot filled when the battle's restrictions list its store
        /// id as required; otherwise it clears the slot and returns true.
        /// </summary>
        private bool TryClearMinifig(TeamSelection3dMinifigController controller)
        {
            if (mData.Restrictions == null || !mData.Restrictions.RequiredMinifigs.Contains(controller.StoreId))
            {
                controller.Clear();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The positions child named "Guest"; the result is null if no such child exists.
        /// </summary>
        private GameObject GetGuestObject() => mMinifigContainer.GetChildByName(kTemplateSelectionBackground).GetChildByName(kTemplateMinifigPosition).Children.FirstOrDefault(c => c.Name == "Guest");

        private GameObject GetSetObject() => mMinifigContainer.GetChildByName(kTemplateSelectionBackground).GetChildByName("SetPosition");

        /// <summary>
        /// A required set overrides the saved choice. Otherwise a saved set is dropped, returning
        /// empty, when its rank is below the required rank, or when role or theme filters exist and
        /// none of them matches it. With no restrictions, or no such filters, the saved id is
        /// returned unchanged. Example: a required rank of 3 against a set of rank 2 returns empty.
        /// </summary>
        private string GetSelectedSetMeetingRestrictions(string selectedSet, BattleRestrictions restrictions)
        {
            if (restrictions != null)
            {
                if (!string.IsNullOrEmpty(restrictions.RequiredSet))
                {
                    return restrictions.RequiredSet;
                }
                else if (!string.IsNullOrEmpty(selectedSet))
                {
                    var setData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(selectedSet);
                    if (restrictions.RequiredSetRank > setData.Rank)
                    {
                        return string.Empty;
                    }

                    var tagFilters = restrictions.SetFilters.FindAll(bf => bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);
                    if (tagFilters.Count > 0)
                    {
                        for (int j = 0; j < tagFilters.Count; j++)
                        {
                            var filter = tagFilters[j];
                            if (MinifigFilterSortExtensions.GetIsMatch(filter.FilterType, filter.TagID, setData.GetTheme(), setData.GetTags(), false))
                            {
                                return selectedSet;
                            }
                        }
                        return string.Empty;
                    }
                }
            }
            return selectedSet;
        }

        /// <summary>
        /// A non-empty required list replaces the saved selection outright. Otherwise, when role or
        /// theme filters exist, only saved ids that pass MinifigMeetsCriteria are kept, in their
        /// saved order. With no such filters the saved list is returned unchanged.
        /// </summary>
        private List<string> GetSelectedMinifigsMeetingRestrictions(List<string> selectedMfs, BattleRestrictions restrictions)
        {
            if (restrictions != null)
            {
                if (restrictions.RequiredMinifigs.Count > 0)
                {
                    return restrictions.RequiredMinifigs;
                }
                else if (selectedMfs.Count > 0)
                {
                    var tagFilters = restrictions.MinifigFilters.FindAll(bf => bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);
                    if (tagFilters.Count > 0)
                    {
                        List<string> outputMinifigIds = new List<string>();

                        for (int i = 0; i < selectedMfs.Count; i++)
                        {
                            if (MinifigMeetsCriteria(selectedMfs[i], restrictions))
                            {
                                outputMinifigIds.Add(selectedMfs[i]);
                            }
                        }

                        return outputMinifigIds;
                    }
                }
            }

            return selectedMfs;
        }

        /// <summary>
        /// Returns false for any minifig the player does not own. With no restrictions it returns
        /// true. Otherwise some entry in MinifigFilters, of any filter type, must match the
        /// minifig's theme or tags while its rank meets the required rank; an empty filter list
        /// gives false.
        /// </summary>
        private bool MinifigMeetsCriteria(string storeId, BattleRestrictions restrictions)
        {
            PlayerProfile.Instance.UnlockedMinifigs.TryGetValue(storeId, out var unlockedMf);
            LogUtils.Assert(unlockedMf != null, "You do not own " + storeId + ". Minifig bypassed");

            if (unlockedMf == null)
            {
                return false;
            }

            if (restrictions == null)
            {
                return true;
            }

            for (int i = 0; i < restrictions.MinifigFilters.Count; i++)
            {
                var filter = restrictions.MinifigFilters[i];
                if (MinifigFilterSortExtensions.GetIsMatch(filter.FilterType, filter.TagID, unlockedMf.GetTheme(), unlockedMf.GetTags(), false) && unlockedMf.Growth.Rank >= restrictions.RequiredMinifigRank)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The order of steps: info bar, saved minifigs, saved set, auto-fill of the remaining
        /// slots, ally guest, set lock and default, then the UI refresh. The auto-fill has to come
        /// after the saved picks, because it counts the slots those picks already filled.
        /// </summary>
        private void SetupPassedData(MinifigSelectionData data)
        {
            if (data != null)
            {
                mInfoController.SetData(data.Restrictions);

                // Saved picks are placed with the isFromSaved flag set, unlike the auto-filled
                // ones further down.
                GetSelectedMinifigsMeetingRestrictions(data.SelectedMinifigs, data.Restrictions).ForEach(id => SelectMinifig(id, true));

                var setId = GetSelectedSetMeetingRestrictions(data.SelectedSet, data.Restrictions);
                if (!string.IsNullOrEmpty(setId))
                {
                    var setData = mAllSets.FirstOrDefault(set => set.StoreId == setId);
                    LogUtils.Assert(setData != null, "Unable to find SetUIData for " + setId);
                    if (setData != null)
                    {
                        // Unlocked before SetData so that the saved set can be applied; the lock
                        // state is recomputed further down from the profile.
                        mSetController.Locked = false;
                        mSetController.SetData(setData, true);
                    }
                }
                                
                int startingFilledSlots = mMinifigControllers.Where(i => i.ItemData != null).Count();
                // Room left is the smaller of the enabled slots and the owned minifigs, minus the
                // filled slots. Example: 5 enabled slots, 3 owned and 1 filled gives min(5, 3) - 1
                // = 2, and the two strongest available minifigs are added.
                int remainingCapacity = Math.Min(mMinifigControllers.Where(c => c.Enabled).Count(), PlayerProfile.Instance.UnlockedMinifigs.Count) - startingFilledSlots;
                if (remainingCapacity > 0)
                {
                    List<SelectionMinifigUIData> toAdd = GetAvailableMinifigs().Take(remainingCapacity).ToList();
                    toAdd.ForEach(m => SelectMinifig(m.StoreId, false));
                }

                if (ActionPhaseDataManager.Instance.CurrentBattle?.GetAllies() != null && IsEligibleForGuest())
                {
                    // When the current battle supplies allies, the guest slot receives the first
                    // ally's store id.
                    mGuestMinifigController.SetData(new AllyMinifigUIData(ActionPhaseDataManager.Instance.CurrentBattle.GetAllies().AllyMinifigInfo.First().StoreId), false);
                }

                mSetController.Locked = !PlayerProfile.Instance.HasUnlockedSets();

                if (!mSetController.Locked)
                {
                    var availableSets = GetAvailableSets();

                    // With no other set left, the set slot is disabled. With nothing selected, the
                    // first available set is picked, in the order of the filtered unlocked sets.
                    if (availableSets.Count == 0)
                    {
                        mSetController.Enabled = false;
                    }
                    else if (string.IsNullOrEmpty(mSetController.SelectedSetId) && availableSets.Count > 0)
                    {
                        mSetController.Enabled = true;
                        mSetController.SetData(availableSets.First(), false);
                    }
                }

                UpdateUIElements();
            }
        }

        /// <summary>
        /// Clears the list first so that repeated setups do not duplicate controllers. Guest
        /// eligibility controls whether the guest slot is enabled, while the battle type alone
        /// controls whether it is visible. Both kinds of slot share one clear handler.
        /// </summary>
        private void SetupMinifigControllers(GameObject room)
        {
            mMinifigControllers.Clear();

            var allies = room.GetChildByName(kTemplateSelectionBackground).GetChildByName(kTemplateMinifigPosition).Children.Where(c => c.Name.Contains("Minifig")).ToList();
            allies.ForEach(go => mMinifigControllers.Add(new TeamSelection3dMinifigController(go)));

            mGuestMinifigController = new TeamSelection3dGuestMinifigController(GetGuestObject());
            mGuestMinifigController.Enabled = IsEligibleForGuest();
            mGuestMinifigController.Hidden = !DoesBattleAllowGuest();

            mMinifigControllers.ForEach(c => c.OnClearRequest += OnMinifigClearRequested);
            mGuestMinifigController.OnClearRequest += OnMinifigClearRequested;
        }

        /// <summary>
        /// Builds the set slot on the room's "SetPosition" object and routes its taps and clear
        /// requests to this controller.
        /// </summary>
        private void SetupSetController(GameObject target)
        {
            mSetController = new TeamSelection3dSetController();
            mSetController.Setup(target);
            mSetController.OnTapped += OnSetTapped;
            mSetController.OnClearRequested += OnClearSet;
        }

        private void SetupCamera()
        {
            // The camera lives inside the room. Pushing it onto the camera director switches the
            // view to it.
            mCamera = mMinifigContainer.GetChildByName("Minifig Selection Camera")?.GetComponent<CameraComponent>();
            LogUtils.Assert(mCamera != null, "Unable to find Camera in the minifig container.");
            CameraDirectorComponent.Instance.PushCamera(mCamera);

            // Both poses take the camera's current position, so the tween only changes the pitch.
            mClosedCameraState.Translation = mCamera.GameObject.WorldTransform.Translation;
            mOpenCameraState.Translation = mCamera.GameObject.WorldTransform.Translation;
        }

        /// <summary>
        /// Reads mData's restrictions, so it has to run again whenever new data arrives. The
        /// minifig and guest pools are sorted strongest first; sets keep their profile order.
        /// </summary>
        private void SetupList()
        {
            mAllMinifigs = GenerateMinifigListItems().OrderByDescending(mf => mf.Power).ToList();
            mAllGuestMinifigs = GenerateGuestMinifigItems().OrderByDescending(mf => mf.Power).ToList();
            mAllSets = GenerateSetListItems();
        }

        /// <summary>
        /// Every database minifig the player owns, except those with the non-playable hidden tag. A
        /// null HiddenTags value counts as playable, because the check compares against true.
        /// </summary>
        private List<CollectionMinifigUIData> GetUnlockedMinifigListData()
        {
            List<CollectionMinifigUIData> returnList = new List<CollectionMinifigUIData>();

            GameDatabase.Instance.TryGetAllMinifigItems().ForEach(mf =>
            {
                if (mf.HiddenTags?.Contains(MinifigTags.kNonPlayableTag) != true)
                {
                    if (PlayerProfile.Instance.UnlockedMinifigs.ContainsKey(mf.StoreId))
                    {
                        var collectionMinifigData = new CollectionMinifigUIData(mf.StoreId);
                        returnList.Add(collectionMinifigData);
                    }
                }
            });

            return returnList;
        }

        /// <summary>
        /// Collects the guild's shared minifigs by member, skipping any inner entry whose key is
        /// the local player's credential. Under restrictions a guest is kept only if there is an
        /// Available filter, or a role or theme filter whose TagID contains the guest's role tag.
        /// If restrictions exist but have none of these filters, the list comes out empty.
        /// </summary>
        private List<GuestMinifigData> GenerateGuestMinifigItems()
        {
            List<GuestMinifigData> mList = new List<GuestMinifigData>();

            if (TorNetServerManager.Instance.MyGuildData != null)
            {
                var playerCredentials = OizysManager.GetSystem<lannelia.GaiaSystem>().GetCredential();

                foreach (var memberCredentials in TorNetServerManager.Instance.MyGuildData.SharedMinifigs.Keys)
                {
                    foreach (var mf in TorNetServerManager.Instance.MyGuildData.SharedMinifigs[memberCredentials])
                    {
                        if (mf.Key != playerCredentials)
                        {
                            var guestData = new GuestMinifigData(mf.Key, mf.Value.StoreId, memberCredentials)
                            {
                                Growth = mf.Value.Growth
                            };
                            mList.Add(guestData);
                        }
                    }
                }
            }

            BattleRestrictions restrictions = mData?.Restrictions;
            if (restrictions != null)
            {
                var mfFilters = restrictions.MinifigFilters
                    .FindAll(bf => bf.FilterType == BattleFilterType.Available || bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);

                mList = mList.FindAll(data => mfFilters.FirstOrDefault(filter => filter.FilterType == BattleFilterType.Available || filter.TagID.Contains(data.RoleTag)) != null);
            }

            return mList;
        }

        /// <summary>
        /// Starts from the owned playable minifigs. Exactly 5 required minifigs limits the list to
        /// those. Otherwise role or theme filters rebuild it as the union of each filter's matches
        /// that meet the required rank. Without such filters the rank is not applied.
        /// </summary>
        private List<SelectionMinifigUIData> GenerateMinifigListItems()
        {
            BattleRestrictions restrictions = mData?.Restrictions;
            List<CollectionMinifigUIData> mList = GetUnlockedMinifigListData();

                if (restrictions != null)
                {
                    if (restrictions.RequiredMinifigs.Count == 5)
                        mList = mList.Where(data => restrictions.RequiredMinifigs.Contains(data.StoreId)).ToList();
                    else 
                    {
                        var tagFilters = restrictions.MinifigFilters.FindAll(bf => bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);
                        if (tagFilters.Count > 0)
                        {
                            mList = new List<CollectionMinifigUIData>();

                            for (int i = 0; i < tagFilters.Count; i++)
                            {
                                var mfFilterType = tagFilters[i].FilterType;
                                var mfTagID = tagFilters[i].TagID;

                                // The Exists check de-duplicates across filters, so a minifig that
                                // matches two filters is added once. ToList evaluates each
                                // filter's matches before they are appended.
                                mList.AddRange(GetUnlockedMinifigListData().Where(data => !mList.Exists(mf => mf.StoreId == data.StoreId) && MinifigFilterSortExtensions.GetIsMatch(mfFilterType, mfTagID, data.Theme, data.Tags, data.IsLocked) && data.Rank >= restrictions.RequiredMinifigRank).ToList());
                            }
                        }
                    }
                }

            // Returns fresh selection items built from the surviving store ids, keeping the list
            // order.
            var storeIds = mList.Select(x => x.StoreId).ToList();

            var returnedCollectionData = new List<SelectionMinifigUIData>();

            foreach (var storeId in storeIds)
            {
                returnedCollectionData.Add(new SelectionMinifigUIData(storeId));
            }

            return returnedCollectionData;
        }

        /// <summary>
        /// Same scheme as the minifig pool, applied to unlocked sets. A required set narrows the
        /// list to that one id. Otherwise role or theme filters build a de-duplicated union that
        /// also meets the required set rank.
        /// </summary>
        private List<SetUIData> GenerateSetListItems()
        {
            BattleRestrictions restrictions = mData?.Restrictions;
            List<LegoSetData> mList = PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.ToList();
                if (restrictions != null)
                {
                    if (!string.IsNullOrEmpty(restrictions.RequiredSet))
                    {
                        mList = mList.Where(data => data.StoreID == restrictions.RequiredSet).ToList();
                    }
                    else
                    {
                        var tagFilters = restrictions.SetFilters.FindAll(bf => bf.FilterType == BattleFilterType.Role || bf.FilterType == BattleFilterType.Theme);
                        if (tagFilters.Count > 0)
                        {
                            mList = new List<LegoSetData>();

                            for (int i = 0; i < tagFilters.Count; i++)
                            {
                                var setFilterType = tagFilters[i].FilterType;
                                var setTagID = tagFilters[i].TagID;

                                mList.AddRange(PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.Where(data => !mList.Exists(sets => sets.StoreID == data.StoreID) && MinifigFilterSortExtensions.GetIsMatch(setFilterType, setTagID, data.GetTheme(), data.GetTags(), false) && data.Rank >= restrictions.RequiredSetRank).ToList());
                            }
                        }
                    }
                }

            var ret = new List<SetUIData>();
            mList.ForEach(data =>
            {
                var setUIData = new SetUIData(data.StoreID);
                ret.Add(setUIData);
            });

            return ret;
        }

        private bool TrySaveReadiedTeam()
        {
            // ReadiedTeam is refreshed even when the team is not ready; the save happens only when
            // it is.
            ReadiedTeam = mMinifigControllers.Where(x => x.Ready).Select(x => x.StoreId).ToList();
            if (IsTeamReady())
                return SaveToAPManager();
            return false;
        }

        /// <summary>
        /// A set is needed when the restrictions require one, or when there are no restrictions,
        /// and the player owns any set. Readiness then needs at least the required number of Ready
        /// slots. Example: no restrictions, 2 sets owned with one selected, and 1 Ready slot gives
        /// 1 &gt;= 1, so the team is ready.
        /// </summary>
        private bool IsTeamReady()
        {
            if ((mData.Restrictions?.IsSetRequired ?? true) && PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.Count > 0 && mSetController.SelectedSetId == string.Empty)
                return false;

            var mfCount = mMinifigControllers.FindAll(x => x.Ready).Count;
            var mfNeeded = GetNumRequiredMinifigs();

            return mfCount >= mfNeeded;
        }

        /// <summary>
        /// Drives the automatic list close in OnItemTapped. Full means a set is chosen, or none is
        /// available, and the Ready slots equal the smaller of the slot count and the pool size.
        /// Example: 5 slots, a pool of 3 and 3 Ready slots is full.
        /// </summary>
        private bool IsTeamFull()
        {
            //If the setId is empty and there's more than 0 available sets, return false
            if (string.IsNullOrEmpty(SelectedSetId) && GetAvailableSets().Count > 0)
                return false;

            //If all available minifigs are ready, return true;
            var mfCount = mMinifigControllers.FindAll(x => x.Ready).Count;
            var mfMax = mAllMinifigs.Count;

            var mfCapacity = mMinifigControllers.Count;

            return mfCount == GameMath.Min(mfCapacity, mfMax);
        }

        /// <summary>
        /// Chooses the requirement text: a combined message when both minifigs and a set are
        /// missing, a minifig-count message, a set-only message, or empty when nothing is missing.
        /// </summary>
        private string GetMissingTeamRequirement()
        {
            var localization = GameApplication.Instance.World.GetLocalization();

            var mfCount = mMinifigControllers.FindAll(x => x.Ready).Count;
            var mfNeeded = GetNumRequiredMinifigs();
            var needsSet = (mData.Restrictions?.IsSetRequired ?? true) && PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.Count > 0;

            var needsMinifigs = mfCount < mfNeeded;
            var needsSetFirst = needsSet && mSetController.SelectedSetId == string.Empty;

            if (needsMinifigs)
            {
                if (needsSetFirst)
                    return localization.FormatString(Localization.CAMPAIGNS.TEAM_REQUIREMENTS_SET_MINIFIGS, mfNeeded);
                else
                    return localization.FormatString(Localization.CAMPAIGNS.TEAM_REQUIREMENTS_MINIFIGS, mfNeeded);
            }
            else if (needsSetFirst)
            {
                return Localization.CAMPAIGNS.TEAM_REQUIREMENTS_SET;
            }

            return String.Empty;
        }

        /// <summary>
        /// Replaces the quest team with a new list built from ReadiedTeam. Ids that do not resolve
        /// to unlocked minifigs trigger an assertion and are skipped. The guest is not added here,
        /// and the method returns true.
        /// </summary>
        private bool SaveToAPManager()
        {
            var apm = ActionPhaseDataManager.Instance;
            apm.PlayerQuestTeam = new List<MinifigData>();

            ReadiedTeam.ForEach(id =>
            {
                MinifigData mfData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(id);
                LogUtils.Assert(mfData != null, "Unable to get MinifigData for " + id + ".");
                if (mfData != null)
                {
                    apm.PlayerQuestTeam.Add(mfData);
                }
            });

            return true;
        }

        /// <summary>
        /// Walks the slots in order, and each slot that is not Ready uses up one available minifig.
        /// Once none remain, the remaining slots that are not Ready are disabled. Example: 2
        /// available with the first slot Ready and four empty keeps slots 2 and 3 enabled and
        /// disables slots 4 and 5.
        /// </summary>
        private void DisableUnusableMinifigs()
        {
            var availableMinifigs = GetAvailableMinifigs().Count;
            for (int i = 0; i < mMinifigControllers.Count; i++)
            {
                var taken = mMinifigControllers[i].Ready;
                if (!taken)
                {
                    if (availableMinifigs == 0)
                    {
                        mMinifigControllers[i].Enabled = false;
                    }
                    else
                    {
                        availableMinifigs--;
                    }
                }
            }
        }

        /// <summary>
        /// Any available minifig re-enables every slot; otherwise the surplus slots are disabled.
        /// The width is refreshed afterwards because it depends on whether a set is selected.
        /// </summary>
        private void UpdateUIElements()
        {
            if (GetAvailableMinifigs().Count > 0)
            {
                for (int i = 0; i < mMinifigControllers.Count; i++)
                {
                    if (!mMinifigControllers[i].Enabled)
                    {
                        mMinifigControllers[i].Enabled = true;
                    }
                }
            }
            else
            {
                DisableUnusableMinifigs();
            }

            var isCurrTeamReady = IsTeamReady();

            RefreshItemSelectorWidth();
            mBottomRightBar.Btn.Disabled = !isCurrTeamReady;
            UpdateTotalPowerCount();
            if (!isCurrTeamReady)
            {
                // The requirement text is written only when the team is not ready, since the panel
                // is hidden otherwise.
                mBottomRightBar.RequirementsPanel.TF.SetText(GetMissingTeamRequirement());
            }
            mBottomRightBar.RequirementsPanel.Visible = !isCurrTeamReady;
        }

        private void UpdateTotalPowerCount()
        {
            // Adds the guest's power to the slots' total. IsLocalized is switched off so that the
            // number is shown as it is.
            double sumPower = mMinifigControllers.Sum(x => x.Power) + (SelectedGuest?.Power ?? 0);
            mBottomRightBar.TotalPowerTF.IsLocalized = false;
            mBottomRightBar.TotalPowerTF.SetText(sumPower);
        }

        /// <summary>
        /// Guests are allowed only when there is no campaign event type and the current state is
        /// not Pvp team selection.
        /// </summary>
        private bool DoesBattleAllowGuest()
        {
            return ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.None && !(GameStateManager.Instance.CurrentGameState is GSPvpTeamSelection);
        }

        /// <summary>
        /// There are two routes to a guest. One is the guild route: the guild feature is unlocked,
        /// the battle allows guests, and fewer than 3 shared minifigs have been used. The other is
        /// a battle that supplies allies, outside Pvp.
        /// </summary>
        private bool IsEligibleForGuest()
        {
            return (PlayerProfile.Instance.HasUnlockedTownSquareFeature(TownSquareObjectType.Guilds)
                    && DoesBattleAllowGuest()
                    && PlayerProfile.Instance.CampaignProfileData.SharedMinifigsUsed < kMaxSharedMinifigsUsed)
                || (ActionPhaseDataManager.Instance.CurrentBattle?.GetAllies() != null && !(GameStateManager.Instance.CurrentGameState is GSPvpTeamSelection));
        }

        /// <summary>
        /// Marks only the target as selected across the guest, set and minifig slots; a null target
        /// deselects them all. The sound plays only for a non-null target with audio enabled.
        /// </summary>
        private void SelectController(TeamSelection3dControllerBase target = null, bool playAudio = true)
        {
            if (target != null && playAudio)
            {
                GameSoundManager.Instance.PlaySound("play_menu_select_minifig");
            }

            //get all controllers and their selection state, set the ones not selected to selected = false;
            IEnumerable<TeamSelection3dControllerBase> allControllers = new List<TeamSelection3dControllerBase>() { mGuestMinifigController, mSetController }.Concat(mMinifigControllers);
            allControllers.ForEach(c => c.Selected = c == target);
        }

        /// <summary>
        /// Applies the picked item, then moves on. If the team is both ready and full, it
        /// deselects, closes the list and saves. Otherwise it opens the list for the next enabled
        /// empty slot while minifigs remain, or for the set when none do.
        /// </summary>
        private void OnItemTapped(TeamSelection3dControllerBase target, CollectionUIData data)
        {
            GameSoundManager.Instance.PlaySound("play_menu_add_minifig");
            target.SetData(data, false);
            UpdateUIElements();

            if (IsTeamReady() && IsTeamFull())
            {
                SelectController();
                TryAnimateCloseList(kAnimationTimeMS);
                TrySaveReadiedTeam();
            }
            else
            {
                var nextMinifigController = mMinifigControllers.FirstOrDefault(c => !c.Ready && c.Enabled);
                var validMinifigs = GetAvailableMinifigs();

                //If there are still minifig slots needed and available minifigs, show list for them 
                if (nextMinifigController != null && validMinifigs.Count > 0)
                {
                    SelectController(nextMinifigController, false);
                    mItemSelectorController.SetData(nextMinifigController, validMinifigs);
                    TryAnimateOpenList(kAnimationTimeMS);
                }
                //Else show things for the set
                else
                {
                    SelectController(mSetController, false);
                    mItemSelectorController.SetData(mSetController, GetAvailableSets());
                    TryAnimateOpenList(kAnimationTimeMS);
                }
            }
        }

        /// <summary>
        /// The battle button is enabled only when the team is ready, so the save is expected to
        /// succeed here.
        /// </summary>
        private void OnStartBattleTapped(object sender, EventArgs e)
        {
            var canStart = TrySaveReadiedTeam();
            LogUtils.Assert(canStart, "Something went wrong? Team isn't set.");
            if (canStart)
            {
                GameSoundManager.Instance.PlaySound("play_menu_lets_go");
                OnStartButtonClicked?.Invoke();
            }
        }

        /// <summary>
        /// Ignored while a tween runs. Required minifigs stay in their slots, and a guest supplied
        /// by the battle's allies is kept.
        /// </summary>
        private void OnClearButtonTapped()
        {
            if (mAnimating) return;

            GameSoundManager.Instance.PlaySound("play_menu_select_clear");
            TryAnimateCloseList(1);
            ClearSelectedMinifigs();
            mSetController.Clear();
            if (ActionPhaseDataManager.Instance?.CurrentBattle?.GetAllies() == null)
                mGuestMinifigController.Clear();
            UpdateUIElements();
        }

        /// <summary>
        /// Toggles the list: it opens the set list unless that list is already showing, in which
        /// case it closes it.
        /// </summary>
        private void OnSetTapped()
        {
            if (mItemSelectorController.IsHidden || mItemSelectorController.ControllerTarget != mSetController)
            {
                mMinifigControllers.ForEach(c => c.Selected = false);

                SelectController(mSetController);
                mItemSelectorController.SetData(mSetController, GetAvailableSets());
                TryAnimateOpenList(kAnimationTimeMS);
            }
            else
            {
                SelectController();
                TryAnimateCloseList(kAnimationTimeMS);
            }
        }

        /// <summary>
        /// Refreshes the list so that the cleared set becomes selectable again.
        /// </summary>
        private void OnClearSet()
        {
            GameSoundManager.Instance.PlaySound("play_menu_remove_minifig");
            mSetController.Clear();
            mItemSelectorController.SetData(mSetController, GetAvailableSets());
            UpdateUIElements();
        }

        /// <summary>
        /// Only touch-begin events whose target is the stage itself, outside any UI element, are
        /// handled. Minifig slots are tested before the guest spot. A second tap on the target
        /// whose list is already open closes the list.
        /// </summary>
        private void OnTouchEvent(TouchEventArgs obj)
        {
            if (obj.Target != UIRootNode.Instance.Stage || obj.Type != TouchEventArgs.TouchType.BEGIN)
                return;

            //This is hackyish but it works.
            TeamSelection3dControllerBase target = null;
            IEnumerable<CollectionUIData> data = null;
            if (TryGetMinifigFromRaycast(obj.GlobalPos, out var go))
            {
                var tapped = mMinifigControllers.Find(c => c.Target == go);
                // The controller that owns the hit object; disabled slots ignore the tap.
                if (tapped.Enabled)
                {
                    foreach (var controller in mMinifigControllers)
                    {
                        if (controller.Target == go)
                            target = controller;
                    }
                    data = GetAvailableMinifigs();
                }
            }
            else if (TryGetGuestFromRaycast(obj.GlobalPos, out go))
            {
                // The guest slot cannot be edited when the battle supplies allies. Without the
                // guild feature, data is loaded but no target is set, so the tap does nothing.
                if (mGuestMinifigController.Enabled && ActionPhaseDataManager.Instance.CurrentBattle.GetAllies() == null)
                {
                    if (PlayerProfile.Instance.HasUnlockedTownSquareFeature(TownSquareObjectType.Guilds))
                    {
                        target = mGuestMinifigController;
                    }
                    data = GetAvailableGuests();
                }
            }

            if (target != null && data != null)
            {
                if (mItemSelectorController.IsHidden || mItemSelectorController.ControllerTarget != target)
                {
                    SelectController(target);
                    mItemSelectorController.SetData(target, data);
                    TryAnimateOpenList(kAnimationTimeMS);
                }
                else
                {
                    SelectController();
                    TryAnimateCloseList(kAnimationTimeMS);
                }
            }
        }

        /// <summary>
        /// Clears the slot, selects it, and reopens the list with guests or owned minifigs
        /// depending on the slot's type.
        /// </summary>
        private void OnMinifigClearRequested(TeamSelection3dMinifigController controller)
        {
            GameSoundManager.Instance.PlaySound("play_menu_remove_minifig");
            controller.Clear();
            SelectController(controller, false);
            if (controller is TeamSelection3dGuestMinifigController)
                mItemSelectorController.SetData(controller, GetAvailableGuests());
            else
                mItemSelectorController.SetData(controller, GetAvailableMinifigs());
            // Refreshes the button, requirement text and power after the removal.
            UpdateUIElements();
        }

        private void OnFilterRequested()
        {
        }
        private void OnSortRequested()
        {
        }
    }
}
