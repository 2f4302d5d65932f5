/*
 * Builds and drives the campaign map scene. It creates a chapter's map board from a template under
 * a shared container and fills the board's "nodes" children with one battle definition per chapter
 * template. It then restores each node's locked, unlocked or completed state from the player
 * profile and chooses which battle is selected. Input comes from world touches, which select
 * unlocked or replayable nodes, and from level-selector UI events, which confirm battles, refresh
 * attempts, loot battles or change chapters. The constructor creates the board first. Spawn must
 * then receive a map state before Init reads the board's helper and subscribes the handlers that
 * Despawn removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// Owns the board GameObject and the list of battle definitions created on it. Node queries
    /// read that list, so they only have meaning after PopulateChapterNodes has run for a chapter.
    /// </summary>
    public class CampaignMapController
    {
        public Campaign CurrentCampaign { get; private set; }
        public bool IsReplayable { get; private set; }
        /// <summary>
        /// Indexes CurrentCampaign.Chapters with CurrentChapterIndex. CurrentCampaign is assigned
        /// only in Init, so this needs a prior Spawn with a non-null state.
        /// </summary>
        public CampaignChapter CurrentCampaignChapter => CurrentCampaign.Chapters[CurrentChapterIndex];
        /// <summary>
        /// Starts at -1, which is not a valid chapter index. The constructor overwrites it, and
        /// SetCurrentChapter updates it.
        /// </summary>
        public int CurrentChapterIndex { get; private set; } = -1;

        /// <summary>
        /// Only a real change has any effect. The old node's animator goes back to Unselected, then
        /// the new definition is stored and handed to the constructor's map state through
        /// DispatchNodeSelected. Assigning the same definition again skips both the animation and
        /// the dispatch.
        /// </summary>
        public BattleDefinition CurrentBattle
        {
            get => mCurrentBattle;
            private set
            {
                if (mCurrentBattle != value)
                {
                    if (mCurrentBattle != null)
                        mCurrentBattle.GameObject.Parent?.GetComponent<CampaignMapNodeAnimator>()
                                ?.AnimateTransitionToState(NodeState.Unselected);

                    mCurrentBattle = value;
                    mapGS.DispatchNodeSelected(mCurrentBattle);
                }
            }
        }
        public Campaign SelectedCampaign { get; private set; }
        public GSCampaignMap CurrentCampaignMapGS { get; private set; }
        /// <summary>
        /// Reads the battle held by the spawned map state, which is stored apart from CurrentBattle
        /// above. It is null while no state has been spawned.
        /// </summary>
        public BattleDefinition CurrentBattleDefinition => CurrentCampaignMapGS?.CurrentBattle;

        /// <summary>
        /// Falls back to an empty string when no map state has been spawned.
        /// </summary>
        public string CurrentBattleTemplate => CurrentCampaignMapGS != null
                ? CurrentCampaignMapGS.GetCurrentBattleTemplate()
                : string.Empty;

        public CampaignMapHelper CampaignHelper { get; private set; }
        /// <summary>
        /// Index i of this list matches chapter.BattleDefTemplates[i] and the i-th child of the
        /// board's "nodes" object, because PopulateChapterNodes builds all three in the same order.
        /// </summary>
        public IReadOnlyList<BattleDefinition> Nodes => CampaignNodes;

        private World World => GameApplication.Instance.World;
        public ILevelSelector ActiveCampaignMapUI { get; private set; }
        private CameraDirectorComponent CameraDirector => CameraDirectorComponent.Instance;

        /// <summary>
        /// Resolved by path on each access, so it yields null if the camera object or its
        /// CameraComponent is absent.
        /// </summary>
        private CameraComponent CampaignModeCamera
            => World.Root.FindObject("/Cameras/Campaign Mode Camera")?.GetComponent<CameraComponent>();

        /// <summary>
        /// Battle definitions for the current chapter, in template order. PopulateChapterNodes
        /// destroys, clears and refills them on each rebuild.
        /// </summary>
        private List<BattleDefinition> CampaignNodes { get; } = new List<BattleDefinition>();
        private BattleDefinition mCurrentBattle = null;
        private GameObject mCampaignBoard = null;

        /// <summary>
        /// Name of the world-root child that holds the shared "Campaign" object. SwapMap finds it
        /// or creates it.
        /// </summary>
        private const string kContainerName = "CampaignContainer";
        private const string kCampaignTemplate = "Templates/Campaigns/Campaign.tx";

        /// <summary>
        /// Captured when the campaign camera is pushed and written back when it is popped.
        /// </summary>
        private Ixtarex.Engine.Transform mCampaignModeCameraInitialTransform;

        /// <summary>
        /// One popup instance is reused for every loot result. Its exit event is wired once, in the
        /// constructor.
        /// </summary>
        private APRewardsPopupController mRewardsPop = new APRewardsPopupController();
        private CampaignLevelSelectorController CampaignMapUI { get; } = new CampaignLevelSelectorController();
        /// <summary>
        /// Cleared the first time a chapter dialog actually starts, so at most one dialog begins
        /// per controller instance.
        /// </summary>
        private bool mShowChapterDialog = true;

        /// <summary>
        /// Set by SetCurrentChapter and cleared by the next node selection. Only that first
        /// selection after a chapter switch gets the chapters-panel delay.
        /// </summary>
        private bool mIsChangingChapter = false;
        /// <summary>
        /// The state given to the constructor. It receives node dispatches, LaunchCampaign,
        /// SelectBattle and chapter changes, and is kept separately from CurrentCampaignMapGS,
        /// which Spawn sets.
        /// </summary>
        private GSCampaignMap mapGS;
        /// <summary>
        /// Template of a battle to reselect after a rebuild. PopulateChapterNodes compares it
        /// against completed nodes to find the battle just played, and SetInitialSelectedNode
        /// consumes it by setting it to null.
        /// </summary>
        private string mBattleTemplate;

        /// <summary>
        /// Only rewards of these types can set a node's reward icon in ResolveRewardNode.
        /// </summary>
        private List<InventoryItemType> AllowedRewardNodeTypes = new List<InventoryItemType> (){
                InventoryItemType.MinifigShard, InventoryItemType.SetShard
            };

        /// <summary>
        /// Creates the board for the requested chapter at once, so mCampaignBoard exists before
        /// Init reads its CampaignMapHelper. chapterIndex must be valid for campaign.Chapters.
        /// CurrentCampaign and SelectedCampaign stay unset until Spawn.
        /// </summary>
        public CampaignMapController(Campaign campaign, int chapterIndex, GSCampaignMap state)
        {
            mapGS = state;
            CurrentChapterIndex = chapterIndex;

            SwapMap(campaign.Chapters[CurrentChapterIndex].CampaignMapTemplate);

            mRewardsPop.OnExitRequested += OnBattleResultsTouch;

            ActiveCampaignMapUI = CampaignMapUI;
        }

        /// <summary>
        /// Returns true only when a non-null state is given. SelectedCampaign is recorded even when
        /// it returns false, and in that case no UI or touch handlers are subscribed.
        /// </summary>
        public bool Spawn(Campaign campaign, GSCampaignMap state)
        {
            SelectedCampaign = campaign;

            // Releases the handlers tied to the earlier state before Init subscribes them again,
            // so each event reaches a handler only once.
            if (CurrentCampaignMapGS != null)
                Despawn();

            CurrentCampaignMapGS = state; 

            if(CurrentCampaignMapGS != null)
            {
                CurrentCampaignMapGS.OnCampaignNodeSelected += NodeSelected;

                // The UI is initialised before Init wires its events.
                ActiveCampaignMapUI.OnInit();

                Init(campaign);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Event removal runs every time and does nothing for handlers that were never added.
        /// Returns true only when a state was held; then its node event is released and the board
        /// is destroyed. CurrentCampaignMapGS itself is left as it was.
        /// </summary>
        public bool Despawn()
        {
            CampaignMapUI.OnBattleConfirmed -= OnBattleConfirmed;
            CampaignMapUI.OnRefreshAttemptsButton -= OnRefreshAttemptsButtonClicked;
            CampaignMapUI.OnMultiSimTriggered -= OnSkipTriggered;
            CampaignMapUI.OnSelectedChapterChanged -= OnChapterChange;
            World.GetInputManager().TouchEventCallback -= OnTouchEvent;

            ActiveCampaignMapUI.OnDestroy();

            if (CurrentCampaignMapGS != null)
            {
                CurrentCampaignMapGS.OnCampaignNodeSelected -= NodeSelected;
                mCampaignBoard?.Destroy();
                return true;
            }
            return false;
        }

        public void OnUpdate()
        {
            CampaignMapUI.OnUpdate();
        }

        /// <summary>
        /// Forwards the state's node event to the public handler, which can also be called from
        /// outside.
        /// </summary>
        private void NodeSelected(BattleDefinition definition, string template)
        {
            OnCampaignNodeSelected(definition, template);
        }

        /// <summary>
        /// The passed definition and template are not read here. Battle data is rebuilt from the
        /// map state, the UI plays its entry animations, and then it receives the new data.
        /// </summary>
        public void OnCampaignNodeSelected(BattleDefinition definition, string template)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            //Set Node Selection
            BattleData updatedBattleData = CampaignManagerComponent.Instance.RecreateBattleData(CurrentCampaignMapGS.mCampaignMapController, CurrentCampaignMapGS);

            // While a chapter change is pending, the animation is flagged and delayed by
            // ChaptersPanelEntryDelayMS; otherwise the delay is 0.
            ActiveCampaignMapUI.StartEntryAnimations(false, mIsChangingChapter, -1, mIsChangingChapter ? CampaignManagerComponent.Instance.ChaptersPanelEntryDelayMS : 0);

            ActiveCampaignMapUI.SetData(SelectedCampaign, CurrentChapterIndex, updatedBattleData);

            mIsChangingChapter = false;
        }

        /// <summary>
        /// Performs the same data refresh as a node selection, but without a sound, without entry
        /// animations and without clearing the chapter-change flag.
        /// </summary>
        public void RefreshNodeSelection()
        {
            //Set Node Selection
            BattleData updatedBattleData = CampaignManagerComponent.Instance.RecreateBattleData(CurrentCampaignMapGS.mCampaignMapController, CurrentCampaignMapGS);

            ActiveCampaignMapUI.SetData(SelectedCampaign, CurrentChapterIndex, updatedBattleData);
        }

        /// <summary>
        /// Needs mCampaignBoard to exist, created by the constructor or SwapMap. It reads
        /// CampaignHelper from the board, launches the campaign through the constructor's map
        /// state, subscribes the touch and UI handlers that Despawn removes, and hides the bottom
        /// bar if one exists.
        /// </summary>
        private void Init(Campaign campaign)
        {
            CurrentCampaign = campaign;
            CampaignHelper = mCampaignBoard.GetComponent<CampaignMapHelper>();
            LogUtils.Assert(CampaignHelper != null,
                "CampaignMapHelper was null when instantiating CampaignMap");
            mapGS.LaunchCampaign(campaign);

            World.GetInputManager().TouchEventCallback += OnTouchEvent;

            CampaignMapUI.OnBattleConfirmed += OnBattleConfirmed;
            CampaignMapUI.OnRefreshAttemptsButton += OnRefreshAttemptsButtonClicked;
            CampaignMapUI.OnMultiSimTriggered += OnSkipTriggered;
            CampaignMapUI.OnSelectedChapterChanged += OnChapterChange;

            if (BottomBarController.Instance != null)
            {
                BottomBarController.Instance.Visible = false;
            }
        }

        /// <summary>
        /// Compares the battle's LootCost with the count of the campaign's energy item. With a cost
        /// of 6 and 5 energy, it opens the insufficient-energy popup and returns. Otherwise it
        /// records the battle in ActionPhaseDataManager, tells the map state, and moves to team
        /// selection.
        /// </summary>
        private void OnBattleConfirmed(int tab)
        {
            BattleData updatedBattleData = GetUpdatedBattleData();

            long energyCount = PlayerProfile.Instance.InventoryData.ItemCount(CurrentCampaign.EnergyUsed);

            if (updatedBattleData.Definition.LootCost > energyCount)
            {
                // Buying tries a campaign energy purchase; cancelling only records a tracking
                // event. The popup is queued rather than shown at once.
                var insufficientEnergyPopup = new InsufficientEnergyPopupController(CurrentCampaign.EnergyUsed);
                insufficientEnergyPopup.OnBuy += () => EnergyUtils.TryPurchaseCampaignEnergy(CurrentCampaign,
                        TRACKING_SCREEN.TRACKING_SCREEN_NOT_ENOUGH_RESOURCES);

                insufficientEnergyPopup.OnCancel += () => TrackingEventHelper.CreateEnergyRefreshedEvent(TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY,
                        CurrentCampaign.EnergyUsed, false);

                insufficientEnergyPopup.PushQueued();

                return;
            }

            ActionPhaseDataManager actionPhaseDataManager = ActionPhaseDataManager.Instance;

            if (actionPhaseDataManager == null)
            {
                LogUtils.Error("Unable to enter battle. The ActionPhaseDataManager is null.");
                return;
            }

            // Removed before leaving the map, so further confirmations from the UI no longer reach
            // this handler. Init subscribes it again on the next spawn.
            CampaignMapUI.OnBattleConfirmed -= OnBattleConfirmed;

            actionPhaseDataManager.SetCurrentCampaignBattle(updatedBattleData.Path, updatedBattleData.ChapterIndex);

            mapGS.SelectBattle(updatedBattleData);

            GameStateManager.Instance.GoToState<GSTeamSelection>(new GSTeamSelection
            (
                CampaignManagerComponent.Instance.GetMinifigSelectionData(updatedBattleData),
                updatedBattleData
            ));
        }

        /// <summary>
        /// With a SkipTimerCost of 50 and 30 hard currency, the not-enough popup asks for the
        /// missing 20. Otherwise a spend-confirmation popup is queued, and attempts are refreshed
        /// only if the player confirms.
        /// </summary>
        private void OnRefreshAttemptsButtonClicked()
        {
            var profile = PlayerProfile.Instance;
            long hardCurrency = profile.InventoryData.ItemCount("HardCurrency");

            if (hardCurrency < CurrentBattleDefinition.SkipTimerCost)
            {
                long needed = CurrentBattleDefinition.SkipTimerCost - hardCurrency;
                var notEnoughPopup = new NotEnoughResourcesPopupController("HardCurrency", needed);
                notEnoughPopup.PushQueued();

                return;
            }

            string description = Localization.ENTRY.SPEND_CONFIRMATION_REFRESH_ATTEMPTS;
            // The lambda reads CurrentBattleDefinition and CurrentChapterIndex when the player
            // confirms, not when the popup is built.
            Action refreshAttempts = () =>
            {
                CampaignManagerComponent.Instance?.TryRefreshBattleAttempts(
                        SelectedCampaign.CampaignId, CurrentBattleDefinition, CurrentChapterIndex);
            };

            var popup = new SpendConfirmationPopupController((long)CurrentBattleDefinition.SkipTimerCost,
                    StoreCurrency.HardCurrency, description);

            popup.OnConfirm += refreshAttempts;
            popup.PushQueued();
        }

        /// <summary>
        /// Each call also pushes the rebuilt data to the UI, so callers refresh the panel as a side
        /// effect.
        /// </summary>
        private BattleData GetUpdatedBattleData()
        {
            BattleData updatedBattleData = CampaignManagerComponent.Instance
                    .RecreateBattleData(CurrentCampaignMapGS.mCampaignMapController, CurrentCampaignMapGS);
            ActiveCampaignMapUI.SetData(SelectedCampaign, CurrentChapterIndex, updatedBattleData);

            return updatedBattleData;
        }

        /// <summary>
        /// Loots the selected battle without playing it. Results arrive through the ShowLootRewards
        /// callback.
        /// </summary>
        private void OnSkipTriggered(int tab)
        {            
            BattleData updatedBattleData = GetUpdatedBattleData();
            CampaignManagerComponent.Instance.TryLootBattle(CurrentCampaign, updatedBattleData, updatedBattleData.Definition, ShowLootRewards);
        }

        /// <summary>
        /// Clears the previous list and adds only rewards with a positive actual amount, cast to
        /// int. Amounts of 0 and 3 list only the 3. The popup is queued without its entry
        /// animation.
        /// </summary>
        private void ShowLootRewards(IEnumerable<RewardInfo> rewards)
        {
            mRewardsPop.ClearRewards();

            foreach (RewardInfo reward in rewards.Where(r => r.ActualAmount > 0))
                mRewardsPop.AddRewardToList(reward.Key, (int)reward.ActualAmount, reward.FirstTimeReward);

            mRewardsPop.SetBattleInfo(CurrentCampaign, GetUpdatedBattleData(), CurrentBattleDefinition);
            mRewardsPop.PushQueued(new UserInterface.PopupPushParams(false)
            {
                AnimatePopUp = false
            });
        }

        /// <summary>
        /// previous is not read. The chapter change is routed through the map state's controller to
        /// that controller's state, and the null-conditional chain makes it a no-op if either link
        /// is null.
        /// </summary>
        private void OnChapterChange(int previous, int current)
        {
            mapGS.mCampaignMapController?.CurrentCampaignMapGS?.SetCurrentChapter(current);
        }

        /// <summary>
        /// Closes the rewards popup only if it is topmost, then grants the profile's pending
        /// rewards.
        /// </summary>
        private void OnBattleResultsTouch()
        {
            mRewardsPop.PopIfTopmost(true);
            PlayerProfile.Instance.ProfileFieldsData.GivePendingRewards();
        }

        public string GetCurrentBattleTemplate()
        {
            return GetTemplateByBattleDefinition(CurrentBattle);
        }

        /// <summary>
        /// Matches the first node with this template whose definition object has a parent. Returns
        /// false when no node matches or the parent has no CampaignMapNode.
        /// </summary>
        public bool IsBattleUnlocked(string template)
        {
            BattleDefinition battleDefinition = CampaignNodes.Find(d => d.GameObject.Parent != null && d.TemplatePath == template);
            if (battleDefinition != null)
            {
                CampaignMapNode mapNode = battleDefinition.GameObject.Parent.GetComponent<CampaignMapNode>();
                if (mapNode != null)
                {
                    return mapNode.IsUnlocked;
                }
            }

            return false;
        }

        public string GetTemplateByBattleDefinition(BattleDefinition definition)
        {
            // If the definition is not among the current nodes, index is -1, and no template is
            // returned.
            int index = CampaignNodes.FindIndex(def => def == definition);

            CampaignChapter chapter = CurrentCampaignChapter;
            // Also returns an empty string and logs an error when the chapter or its template list
            // is null, or when the list is too short for the index.
            if (chapter != null && chapter.BattleDefTemplates != null &&
                    index >= 0 && chapter.BattleDefTemplates.Count > index)
            {
                return chapter.BattleDefTemplates[index];
            }
            else
            {
                LogUtils.Error($"One or more of the following is null. Current Chapter: {chapter}, BattleDefinition: {chapter?.BattleDefTemplates}, BattleDefinitionCount: {chapter?.BattleDefTemplates?.Count}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Reapplies the map state's current chapter index through SetCurrentChapter, which
        /// rebuilds the nodes.
        /// </summary>
        public void SetCurrentCampaign(Campaign campaign)
        {
            SetCurrentChapter(CurrentCampaignMapGS.CurrentChapterIndex);
        }

        public void SetIsReplayable(bool isReplayable)
        {
            IsReplayable = isReplayable;
        }

        /// <summary>
        /// Needs SelectedCampaign, set by Spawn. The map is swapped only when the chapter uses a
        /// different map template or the board was destroyed. Otherwise the board is kept and its
        /// first embedded animator is rewound to time 0.
        /// </summary>
        public void SetCurrentChapter(int chapterIndex)
        {
            mIsChangingChapter = true;

            // This compares against the still-current chapter, so it must run before
            // CurrentChapterIndex is updated below.
            if (SelectedCampaign.Chapters[CurrentChapterIndex].CampaignMapTemplate != SelectedCampaign.Chapters[chapterIndex].CampaignMapTemplate ||
                    mCampaignBoard.Destroyed)
            {
                SwapMap(SelectedCampaign.Chapters[chapterIndex].CampaignMapTemplate);
            }
            else
            {
                IEnumerable<GameObject> animators = mCampaignBoard.Children.Where(c => c.GetComponent<EmbeddedAnimatorComponent>() != null);
                // Returns early without changing the chapter index or rebuilding nodes.
                if(!animators.Any())
                {
                    LogUtils.Error("No animators found for the map");
                    return;
                }

                //Currently we're only dealing with one instance
                EmbeddedAnimatorComponent animator = animators.First().GetComponent<EmbeddedAnimatorComponent>();
                if (animator != null)
                    animator.Time = 0;
            }

            // The nodes are rebuilt for the new chapter only after the index is updated, since
            // PopulateChapterNodes reads CurrentChapterIndex for profile data.
            CurrentChapterIndex = chapterIndex;
            PopulateChapterNodes(CurrentCampaignChapter);
        }

        public void SetBattleTemplate(string templatePath)
        {
            mBattleTemplate = templatePath;
        }

        /// <summary>
        /// Repeated swaps share one parent, because the container and its "Campaign" child are
        /// reused when present and created otherwise. The old board is destroyed before the new one
        /// is created. If creation fails, the board and CampaignHelper are both null and an error
        /// is logged.
        /// </summary>
        private void SwapMap(string newMapTemplate)
        {
            GameObject campaignContainer = World.Root.GetChildByName(kContainerName, false)
                    ?? World.Root.AddGameObject(tObject: null, kContainerName);

            GameObject campaignObj = campaignContainer.GetChildByName("Campaign", false)
                             ?? TemplateUtils.CreateObject(campaignContainer, kCampaignTemplate);

            //Destroy old map if it exists
            mCampaignBoard?.Destroy();

            //Instantiate new map from the current Campaign / Chapter definition
            mCampaignBoard = TemplateUtils.CreateObject(campaignObj, newMapTemplate);

            //Grab a reference to the CampaignMapHelper for future map to World space coordinates needs
            CampaignHelper = mCampaignBoard?.GetComponent<CampaignMapHelper>();

            if (mCampaignBoard == null)
            {
                CampaignHelper = null;
                LogUtils.Error(string.Format($"Could not spawn map {newMapTemplate}"));
            }
        }

        /// <summary>
        /// Needs CurrentBattle to be set. The camera focuses on it first, and only then is the
        /// transform captured, so DeactivateCampaignCamera restores the transform taken after that
        /// call.
        /// </summary>
        public void ActivateCampaignCamera()
        {
            if (CameraDirector != null)
            {
                CampaignModeCamera.GameObject.GetComponent<CampaignCameraController>()?.FocusOnNode(CurrentBattle.GameObject);
                mCampaignModeCameraInitialTransform = CampaignModeCamera.GameObject.WorldTransform;
                this.CameraDirector.PushCamera(CampaignModeCamera);
            }
        }

        /// <summary>
        /// Pops only while the campaign camera is the active one, so a camera pushed above it is
        /// not removed. Its saved transform is then restored.
        /// </summary>
        public void DeactivateCampaignCamera()
        {
            if (CameraDirector != null && CameraDirector.ActiveCamera == CampaignModeCamera)
            {
                this.CameraDirector.PopCamera();
                CampaignModeCamera.GameObject.WorldTransform = mCampaignModeCameraInitialTransform;
            }
        }

        /// <summary>
        /// Picks the selected battle in this order: the pending mBattleTemplate, or the last node
        /// if it does not match; then the first node missing from the profile or rated 0 stars;
        /// then the first node when there is no progress. The chosen node is selected and the
        /// camera focuses on it.
        /// </summary>
        private void SetInitialSelectedNode()
        {
            LogUtils.Assert(CampaignNodes != null && CampaignNodes.Count >= 1, "No Campaign Nodes found!");

            if (CampaignNodes == null || CampaignNodes.Count < 1)
            {
                return;
            }

            if (!string.IsNullOrEmpty(mBattleTemplate))
            {
                // Clearing the template makes later calls fall through to profile progress.
                CurrentBattle = CampaignNodes.Find(battle => battle.TemplatePath == mBattleTemplate) ?? CampaignNodes.Last();
                mBattleTemplate = null;
            }
            else
            {
                Dictionary<string,CampaignNodeData> chapterProgress = PlayerProfile.Instance?.CampaignProfileData.GetChapterCompletionData(CurrentCampaign.CampaignId, CurrentChapterIndex)?.CompletedBattleData;

                // The progress dictionary is keyed by battle template path. With nodes 1 and 2 at
                // 3 stars and node 3 absent, node 3 is selected. When every node has stars, the
                // last node is selected.
                if (chapterProgress != null && chapterProgress.Any())
                {
                    //Last completed battle + 1
                    CurrentBattle = CampaignNodes.Find(battle => !chapterProgress.ContainsKey(battle.TemplatePath) || chapterProgress[battle.TemplatePath].StarRating == 0) ?? CampaignNodes.Last();
                }
                else
                {
                    //If this is a new chapter/campaign, then set the selected node to 1
                    CurrentBattle = CampaignNodes.First();
                }
            }

            // The setter above has already dispatched the choice; this also marks the map node
            // itself as selected.
            CurrentBattle.GameObject.Parent?.GetComponent<CampaignMapNode>()?.Select();

            CampaignModeCamera.GetComponent<CampaignCameraController>()?.FocusOnNode(CurrentBattle.GameObject);
        }


        /// <summary>
        /// Looks for a "ChapterDialog" child of the first node's definition object, so at least one
        /// node must exist. The flag is cleared only once a dialog component is found, so a chapter
        /// without one leaves later calls free to try.
        /// </summary>
        public void TryBeginChapterDialog()
        {
            GameObject chapterDialogRoot = CampaignNodes.First().GameObject.GetChildByName("ChapterDialog", false);
            if (chapterDialogRoot != null)
            {
                ChapterDialogComponent chapterDialog = chapterDialogRoot.GetComponent<ChapterDialogComponent>();
                if (chapterDialog != null && this.mShowChapterDialog)
                {
                    this.mShowChapterDialog = false;
                    chapterDialog.TryBeginDialog();
                }
            }
        }

        /// <summary>
        /// Destroys the GameObject that carries CampaignHelper and stops touch handling. The UI
        /// event handlers stay subscribed until Despawn.
        /// </summary>
        public void CleanupCampaignElements()
        {
            this.CampaignHelper.GameObject.Destroy();
            World.GetInputManager().TouchEventCallback -= OnTouchEvent;
        }

        /// <summary>
        /// Only touch-begin events whose target is the stage itself are handled. A ray from the
        /// main camera through the touch point is tested against each child of the board's "nodes"
        /// object, and the first child with any hit ITouchCollider is taken.
        /// </summary>
        private void OnTouchEvent( Ixtarex.Engine.UI.Flash.Display.TouchEventArgs obj )
        {
            if ( obj.Target != Components.UI.UIRootNode.Instance.Stage )
                return;

            if ( obj.Type != Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.BEGIN )
                return;


            Ixtarex.Engine.Line3 line = this.World.MainCamera.ScreenToWorld( obj.GlobalPos );

            GameObject nodesObject = mCampaignBoard?.GetChildByName("nodes", false);

            GameObject posterNode = nodesObject?.Children
                .Where( c => c.Components.OfType<ITouchCollider>().Any(
                        collider => collider.TestLineHit( line ) ) )
                .FirstOrDefault();

            if ( posterNode == null )
                return;

            // The battle is read from the first child of the hit node that has a BattleDefinition.
            // Nodes without one ignore the touch.
            BattleDefinition definition = posterNode?.Children
                .Where( c => c.GetComponent<BattleDefinition>() != null )
                .FirstOrDefault()
                ?.GetComponent<BattleDefinition>();

            if (definition == null)
                return;

            CampaignMapNode mapNode = definition.GameObject.Parent.GetComponent<CampaignMapNode>();
            // && binds tighter than ||, so a node is selectable when it is unlocked and not
            // completed, or completed and replayable. Locked nodes, and completed nodes that are
            // not replayable, do nothing.
            if (mapNode.IsUnlocked && !mapNode.IsCompleted || mapNode.IsCompleted && mapNode.mIsReplayable)
            {
                CurrentBattle = definition;

                // The setter has already moved the old node to Unselected; this moves the new one
                // to Selected. The sound plays only for a selectable node.
                CurrentBattle.GameObject.Parent?.GetComponent<CampaignMapNodeAnimator>()
                        ?.AnimateTransitionToState(NodeState.Selected);

                GameSoundManager.Instance.PlaySound("play_menu_select");
            }
        }

        /// <summary>
        /// Rebuilds the chapter's nodes. It clears old definitions and resets every node to locked,
        /// then creates one definition per template on node i, applies event overrides and restores
        /// completion from the profile. Next it unlocks successors and handles the battle just
        /// played. It ends by choosing the selected node, either now or after the unlock animation.
        /// </summary>
        private void PopulateChapterNodes(CampaignChapter chapter)
        {
            List<GameObject> mCampaignNodes = mCampaignBoard.GetChildByName("nodes", false).Children.ToList();

            // Runs only on a rebuild. Old definitions are destroyed and every node is disabled;
            // the loop re-enables one node per template, so extra nodes stay hidden. On the first
            // population, extra nodes keep the enabled state the map template gave them.
            if (CampaignNodes.Any())
            {
                CampaignNodes.ForEach(def => def.GameObject.Destroy());
                CampaignNodes.Clear();

                mCampaignNodes.ForEach(obj => obj.Enabled = false);
            }
            
            foreach (GameObject node in mCampaignNodes)
            {
                //Resetting node completed/unlocked/selected states
                node.GetComponent<CampaignMapNode>().SetLocked();
            }

            // Read only in the completed-battle branches below, for the replay star count and for
            // whether the next unlock should animate.
            GSCampaignMap state = GameStateManager.Instance.CurrentGameState as GSCampaignMap;

            //For changing node syncing unlocked animations
            List<CampaignMapNode> unlockedNodes = new List<CampaignMapNode>();
            // The completed node whose template equals mBattleTemplate, which is the battle just
            // returned from. Unlock animation and camera targeting key off it.
            CampaignMapNode LastCompleted = null;

            ChapterCompletionData completionData = PlayerProfile.Instance?.CampaignProfileData.GetChapterCompletionData(CurrentCampaign.CampaignId, CurrentChapterIndex);

            // mCampaignNodes[i] is indexed for every template whatever the assert reports, so the
            // map needs at least as many node children as templates.
            for (int i = 0; i < chapter.BattleDefTemplates.Count; i++)
            {
                LogUtils.Assert(i < mCampaignNodes.Count,
                    "There are more battle definitions than there are nodes in the campaign map");

                string template = chapter.BattleDefTemplates[i];
                GameObject node = mCampaignNodes[i];
                CampaignMapNode mapNode = node.GetComponent<CampaignMapNode>();
                node.Enabled = true;
                
                //Create Battle Definitions for each node
                BattleDefinition definition = TemplateUtils.CreateObject(node, template).GetComponent<BattleDefinition>();

                // Event campaigns can override CanLoot per node; see OverrideEventNodeValues.
                if (this.CurrentCampaign is Event)
                {
                    definition = OverrideEventNodeValues(definition, i);
                }

                //Add to net campaign chapter node list
                CampaignNodes.Add(definition);
                mapNode.AssignBattle(definition);
                mapNode.SetReplayable(IsReplayable);

                //Set node completion state
                if (completionData != null && completionData.IsBattleComplete(template))
                {
                    CampaignNodeData campaignNodeData;
                    completionData.CompletedBattleData.TryGetValue(template, out campaignNodeData);

                    // When no animation is requested, completion is shown here. When it is
                    // requested, the pending template is cleared and the star display is left to
                    // AnimateToComplete later.
                    if (mBattleTemplate == definition.TemplatePath)
                    {
                        LastCompleted = mapNode;

                        //When we are replaying the node, the state has relevant stars otherwise we use whatever was recorded in player profile
                        if (!state.AnimateNextNodeUnlock)
                        {
                            // Shows the higher of the recent and recorded stars. A replay earning
                            // 3 stars over a recorded 2 shows 3.
                            LastCompleted.SetComplete(state.RecentlyCompletedBattleStars > campaignNodeData.StarRating ? state.RecentlyCompletedBattleStars : campaignNodeData.StarRating);
                        }
                        else
                        {
                            // An empty template counts as none in SetInitialSelectedNode's
                            // IsNullOrEmpty check.
                            this.SetBattleTemplate("");
                        }
                    }
                    else
                    {
                        mapNode.SetComplete(campaignNodeData.StarRating);
                    }
                   
                    //If this isn't the last completed Node, start preparing for a locked overlay spawn
                    if (mapNode.UnlocksNodes != null)
                    {
                        // Successors that are not yet completed are unlocked at once, except for
                        // the just-played node when animation is requested; those are collected to
                        // unlock by animation instead.
                        foreach (CampaignMapNode unlockedNode in mapNode.UnlocksNodes)
                        {
                            if (!unlockedNode.IsCompleted)
                            {
                                if (state.AnimateNextNodeUnlock && mapNode == LastCompleted)
                                {
                                    //If the state tells us latest node completed, also record nodes for animation unlock
                                    unlockedNodes.Add(unlockedNode);
                                }
                                else
                                    unlockedNode.SetUnlocked();
                            }
                        }
                    }
                }
                else
                {
                    //If we don't have a new node - usually in a new campaign - then only unlocked the first one 
                    if (i == 0 && LastCompleted == null)
                        mapNode.SetUnlocked();
                }

                // Completed nodes and the just-played node drop first-time rewards before the icon
                // is chosen.
                ResolveRewardNode(definition, mapNode, mapNode.IsCompleted || mapNode == LastCompleted);
            }

            // Without a just-played node, or without animation, the selection is made at once.
            // With both, the node's shard sprite is enabled and its completion animation waits for
            // the board's first embedded animator to end.
            if(LastCompleted != null)
            {
                IEnumerable<GameObject> animators = mCampaignBoard.Children.Where(c => c.GetComponent<EmbeddedAnimatorComponent>() != null);
                LastCompleted.EnableIfHasShardSprite();

                if (state.AnimateNextNodeUnlock)
                {
                    List<CampaignMapNodeAnimator> unlockedAnimators = new List<CampaignMapNodeAnimator>();
                    //Making sure we have the latest battle definition linkage + disabled nodes shouldn't be allowed into the animation list
                    unlockedNodes.RemoveAll(node => !node.GameObject.Enabled || node.Battle == null);
                    unlockedNodes.ForEach(node => {
                        unlockedAnimators.Add(node.GameObject.GetComponent<CampaignMapNodeAnimator>());
                    });

                    // Needs at least one board child with an EmbeddedAnimatorComponent. When its
                    // animation ends, the just-played node animates its stars and chained unlocks,
                    // SetInitialSelectedNode runs after those animations, and the state's recent
                    // completion data is reset.
                    GameTaskUtils.Run(new ListenToAnimationEndEventTask(animators.First()),
                   () =>
                   {
                       CampaignMapNodeAnimator animator = LastCompleted.GameObject.GetComponent<CampaignMapNodeAnimator>();
                       animator.AddOnCompleteUnlockAnimators(unlockedAnimators);
                       animator.AnimateToComplete(state.RecentlyCompletedBattleStars);
                       animator.OnAnimationsComplete += SetInitialSelectedNode;

                       ((GSCampaignMap)GameStateManager.Instance.CurrentGameState).ResetRecentCompletionData();
                   });

                    //Select the first unlocked, locked node so we can adjust the Camera's position

                    IEnumerable<CampaignMapNode> similarDefinitions = unlockedNodes.Any() ? unlockedNodes
                        .Where(node => node.Battle.BattleFieldTemplatePath.Contains("_H_") == LastCompleted.Battle.BattleFieldTemplatePath.Contains("_H_")) : null;

                    // The camera target is the first collected unlock node whose battlefield path
                    // contains "_H_" exactly when the just-played battle's path does. Its template
                    // is stored so the SetInitialSelectedNode call that follows the animations
                    // reselects it. With no such node, the just-played battle is selected.
                    if (similarDefinitions != null && similarDefinitions.Any())
                    {
                        CurrentBattle = similarDefinitions.First().Battle;
                        mBattleTemplate = CurrentBattle.TemplatePath; 
                    }
                    else
                        //No locked nodes to target, go to the last completed battle
                        CurrentBattle = LastCompleted.Battle;
                }
                else
                {
                    SetInitialSelectedNode();
                }
            }
            else
            {
                SetInitialSelectedNode();
            }
        }

        /// <summary>
        /// Event data keys chapters and nodes from 1, so zero-based chapter 0 and node 2 look up
        /// (1, 3). Only CanLoot is changed, and the same definition is returned. An unknown event
        /// id or another data type leaves it untouched.
        /// </summary>
        BattleDefinition OverrideEventNodeValues(BattleDefinition battle, int index)
        {
            string eventId = ((Event)CurrentCampaign).EventId;
            if (GameDatabase.Instance.EventsCampaignDataList.ContainsKey(eventId))
            {
                EventCampaignData data = GameDatabase.Instance.EventsCampaignDataList[eventId];

                int targetChapterIndex = CurrentChapterIndex + 1;
                int targetNodeIndex = index + 1;

                if(data is SharedEventCampaignData)
                {
                    SharedEventCampaignData sharedEventData = (SharedEventCampaignData)data;

                    if(sharedEventData.HasOverrideForNode(targetChapterIndex, targetNodeIndex))
                    {
                        bool canLootOverride = sharedEventData.NodeLootOverrides[targetChapterIndex][targetNodeIndex];
                        battle.CanLoot = canLootOverride;
                    }
                }
                else if (data is PerNodeEventCampaignData)
                {
                    PerNodeEventCampaignData perNodeEventData = (PerNodeEventCampaignData)data;

                    if (perNodeEventData.HasOverrideForNode(targetChapterIndex, targetNodeIndex))
                    {
                        EventNodeParams nodeOverride = perNodeEventData.NodeOverrides[targetChapterIndex][targetNodeIndex];
                        battle.CanLoot = nodeOverride.CanLoot;
                    }
                }
                else if (data is EnergyEventCampaignData)
                {
                    EnergyEventCampaignData energyEventData = (EnergyEventCampaignData)data;
                    if (energyEventData.HasOverrideForNode(targetChapterIndex, targetNodeIndex))
                    {
                        EventNodeParams nodeOverride = energyEventData.NodeOverrides[targetChapterIndex][targetNodeIndex];
                        battle.CanLoot = nodeOverride.CanLoot;
                    }
                }
            }

            return battle;
        }

        /// <summary>
        /// RemoveAll edits the Rewards list held by the object GetRewards returned. The remaining
        /// rewards are filtered to the allowed types and sorted by RewardInfo's own ordering, and
        /// the last one in that order supplies the icon. A blank image, or no qualifying reward,
        /// leaves the node's reward object unset.
        /// </summary>
        private void ResolveRewardNode(BattleDefinition definition, CampaignMapNode mapNode, bool battleCompleted)
        {
            BattleRewards rewardObject = definition.GetRewards();

            List<RewardInfo> rewards = rewardObject.Rewards;

            // remove first time rewards for completed battles
            if (battleCompleted)
            {
                rewards.RemoveAll(reward => reward.FirstTimeReward);
            }

            if(rewards.Count > 0)
            {
                List<RewardInfo> allowedRewards = rewards.Where(r => AllowedRewardNodeTypes.Contains(r.RewardType)).ToList();

                if (allowedRewards.Any())
                {
                    allowedRewards.Sort();

                    RewardInfo firstReward = allowedRewards.Last();

                    string rewardIcon = GameDatabase.Instance.GetItemImage(firstReward.Key);
                    if (!String.IsNullOrWhiteSpace(rewardIcon))
                    {
                        mapNode.SetRewardObject(rewardIcon);
                    }
                }
            }
        }
    }
}
