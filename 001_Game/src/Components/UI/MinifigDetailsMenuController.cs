/*
 * Drives a minifig details screen: it keeps a list of store ids with an index into it, rebuilds a
 * 3D room for the selected figure, and fills HUD modules (abilities, gear pips, stats, shards,
 * level, trivia) from the player profile and game database. Init stores the id list and the
 * selection and resets the room. RefreshData then recomputes a bitmask of visual states, which
 * UpdateMenu and HighlightButtons turn into button visibility, highlights and notification counts.
 * One side panel per PanelType is created when the view is set up, and OpenPanel shows one at a
 * time. Model loading is asynchronous: the figure loads first, then its details object, then the
 * details camera is pushed, while touch events rotate, tap or reset the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Game.Utils;
using Ixtarex.Util;
using SwfInterface.MinifigDetailsMenu;
using SwfInterface;
using UserInterface;
using Text = Game.Localization.ENTRY;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;
using static Game.TrackingEventHelper;

namespace Game.Components.UI
{
    /// <summary>
    /// Binds the controller to its SWF view type; OnSetupView casts the view it receives to
    /// SwfMinifigDetailsMenuView.
    /// </summary>
    [AssociatedView(typeof(SwfMinifigDetailsMenuView))]
    public class MinifigDetailsMenuController
        : MenuController
    {
        #region Enums
        /// <summary>
        /// Side panels that OpenPanel can show. Each value's MinifigPanelClass attribute names a
        /// controller class, and SetupSidePanels creates one controller per value through
        /// Controller(), so adding a value adds a panel.
        /// </summary>
        public enum PanelType
        {
            [MinifigPanelClass(typeof(DescriptionPanelController<MinifigDetailsMenuController.PanelType>))]
            Description,
            [MinifigPanelClass(typeof(StatsPanelController<MinifigDetailsMenuController.PanelType>))]
            Stats,
            [MinifigPanelClass(typeof(AbilityPanelController<MinifigDetailsMenuController.PanelType>))]
            Ability,
            [MinifigPanelClass(typeof(RankUpPanelController<MinifigDetailsMenuController.PanelType>))]
            RankUp,
            [MinifigPanelClass(typeof(LevelUpPanelController<MinifigDetailsMenuController.PanelType>))]
            LevelUp,
            [MinifigPanelClass(typeof(MinifigLockedPanelController<MinifigDetailsMenuController.PanelType>))]
            Locked,
            [MinifigPanelClass(typeof(MinifigGearPanelController<MinifigDetailsMenuController.PanelType>))]
            Gear,
            [MinifigPanelClass(typeof(TriviaPanelController<MinifigDetailsMenuController.PanelType>))]
            Trivia
        }

        /// <summary>
        /// Flags combined in mVisualState, several of which can be set at once; RefreshData
        /// recomputes all of them and OpenPanel toggles Description as panels change.
        /// </summary>
        private enum VisualState
        {
            Locked,
            Activate,
            RankUp,
            LevelUp,
            Description,
            GearComplete
        }
        #endregion

        #region Constructor & Initialization
        /// <summary>
        /// Nothing is set up here; the view wiring happens in OnSetupView and the data selection in
        /// Init.
        /// </summary>
        public MinifigDetailsMenuController()
        {
            
        }

        /// <summary>
        /// Runs after the model has loaded. It loads the details object for mCurrentModel, and on
        /// success pushes the details camera; only when that camera exists is the figure centred
        /// and enabled, since it was loaded with CreateOptions.Disabled.
        /// </summary>
        private async Task LoadDetailsAndActivateCamAsync() {
            var res = await LoadModelDetailsAsync(mCurrentModel);

            LogUtils.Assert (res, "Unable to load model details.");
            if (res) {
                if (TryActivateDetailsCam ()) 
                {
                    CenterMinifig();
                    mCurrentModel.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shortcut for the overload with refresh set, which forces the Description or Locked panel
        /// to be reopened.
        /// </summary>
        public void Init(string id, List<string> listIds)
        {
            Init(id, listIds, true);
        }
        
        /// <summary>
        /// StoreIds must be assigned before CurrentId because the setter looks the id up in the new
        /// list; an id missing from the list leaves the old index in place. ResetRoom then rebuilds
        /// the 3D room and all UI for the selection.
        /// </summary>
        public void Init(string id, List<string> listIds, bool refresh)
        {
            StoreIds = listIds;
            CurrentId = id;

            ResetRoom(refresh);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The first visible side panel, or null when none is visible or the panel list has been
        /// cleared by OnViewDestroyed.
        /// </summary>
        private SidePanelControllerBase<PanelType> ActivePanel
        {
            get
            {
                return mSidePanels?.Find(c => c.IsVisible);
            }
        }

        /// <summary>
        /// Allow me to assert when trying to go outside the list. This should never happen but just to be safe.
        /// </summary>
        List<string> StoreIds { get; set; } = new List<string>();

        /// <summary>
        /// Index into StoreIds behind CurrentId; the cycle buttons change it directly and wrap at
        /// both ends.
        /// </summary>
        int mCurrentIdIndex = 0;
        /// <summary>
        /// Make the storeId we're viewing into a property. This is really the only "unique" value between
        /// this state every just abstract it out. Provide an easy way to cycle to the next index
        /// </summary>

        public string CurrentId
        {
            get
            {
                // An out-of-range index logs an assertion and returns an empty string instead of
                // throwing. With StoreIds ["a","b","c"], index 1 gives "b" and index 3 gives "".
                LogUtils.Assert(StoreIds.Count > mCurrentIdIndex, string.Format("{0} is out of bounds.", mCurrentIdIndex));

                return StoreIds.Count > mCurrentIdIndex ? StoreIds[mCurrentIdIndex] : string.Empty;
            }
            // Only moves the index when the id exists and differs from the current one; a
            // duplicated id resolves to its first occurrence through IndexOf.
            private set
            {
                LogUtils.Assert(StoreIds.IndexOf(value) != -1, "Unable to find index for store id " + value + ".");
                if (StoreIds.IndexOf(value) != -1 &&
                    CurrentId != value)
                {
                    mCurrentIdIndex = StoreIds.IndexOf(value);
                }
            }
        }

        private CameraDirectorComponent CameraDirector
        {
            get
            {
                return CameraDirectorComponent.Instance;
            }
        }
        
        private InputManagerComponent InputManager
        {
            get
            {
                return InputManagerComponent.Instance;
            }
        }

        /// <summary>
        /// The arrow buttons live in the gear module, so these return null before SetupModules has
        /// run.
        /// </summary>
        internal ArrowLeftButton ArrowLeft
        {
            get
            {
                return mGearModule?.ArrowLeft;
            }
        }

        internal ArrowRightButton ArrowRight
        {
            get
            {
                return mGearModule?.ArrowRight;
            }
        }

        /// <summary>
        /// Unlike the neighbouring properties, these dereference mBottomLeftModule without a null
        /// check, so reading them before SetupModules throws.
        /// </summary>
        internal RankUpButton RankUpBtn
        {
            get
            {
                return mBottomLeftModule.RankUpBtn;
            }
        }

        internal LevelUpButton LevelUpBtn
        {
            get
            {
                return mBottomLeftModule.LevelUpBtn;
            }
        }

        internal ActivateButton ActivateBtn
        {
            get
            {
                return mBottomLeftModule.ActivateBtn;
            }
        }

        internal SmallFindButton FindBtn
        {
            get
            {
                return mBottomLeftModule.FindBtn;
            }
        }

        internal StatsButton StatsBtn
        {
            get
            {
                return mBottomRightModule?.StatsBtn;
            }
        }

        internal TriviaButton TriviaBtn
        {
            get
            {
                return mBottomRightModule?.TriviaBtn;
            }
        }

        /// <summary>
        /// Reached through the bottom-left stats bar; null before SetupModules.
        /// </summary>
        internal GearContainer GearLevelContainer
        {
            get
            {
                return mBottomLeftModule?.StatsBar.Gear;
            }
        }

        internal StarStrip Stars
        {
            get
            {
                return Shards?.Stars;
            }
        }

        internal SwfTextfield PowerTF
        {
            get
            {
                    return mBottomLeftModule?.StatsBar.PowerCountTF;
            }
        }

        internal StatsBar Stats
        {
            get
            {
                return mBottomLeftModule?.StatsBar;
            }
        }

        internal LevelContainer LevelProgress
        {
            get
            {
                return mBottomLeftModule?.LevelContainer;
            }
        }

        internal GearPips Pips
        {
            get
            {
                return mGearModule?.GearPips;
            }
        }

        internal CombineGearButton CombineGearBtn
        {
            get
            {
                return mGearModule?.CombineGearBtn;
            }
        }

        internal ShardInfo Shards
        {
            get
            {
                return mBottomLeftModule?.ShardInfo;
            }
        }

        /// <summary>
        /// Tag shared by every tween this class starts, so TweenMax.KillAllByTag can stop them
        /// together on refocus, focus loss or cycling.
        /// </summary>
        private const int kAnimationTag = 828242834;
        public Action OnMinifigModified;

        #endregion

        #region Public Methods
        /// <summary>
        /// Entry animation: kills earlier tagged tweens, staggers the ability icons and gear pips,
        /// snaps everything to final values, then zeroes the HUD elements and fades them back in
        /// after a delay of 500.
        /// </summary>
        public void AnimateInElements()
        {
            TweenMax.KillAllByTag(kAnimationTag);
            
            var children = mAbilityModule.AbilitiesRadio.Children;
            DisplayObject group;
            // Ability i starts after 300 + 50·i and slides from 20 units left back to its original
            // X; with four abilities the delays are 300, 350, 400 and 450.
            for (int i = 0; i < children.Count(); i++)
            {
                group = children[i];
                
                group.Alpha = 0;
                float myX = group.X;
                group.X -= 20;
                
                TweenLite.To(group, 150, new TweenLiteArgs
                {
                    Delay = 300 + i * 50,
                    X = myX,
                    Alpha = 1f
                }, kAnimationTag);
            }

            // Gear pips bounce on the same staggered schedule as the ability icons.
            for (int i = 0; i < mGearControllers.Count(); i++)
                mGearControllers[i].Bounce(300 + i * 50, null);

            // Passing false keeps the tweens just created while restoring every element to its
            // final state, before the start values below are applied.
            AnimateInComplete(false);
            Stars.Alpha = 0f;
            Shards.BG.Alpha = 0f;
            Shards.ShardsText.Alpha = 0f;
            // The shard bar starts at a tenth of its width and grows back to full scale as it
            // fades in.
            Shards.ShardProgress.ScaleX = 0.1f;
            Shards.ShardProgress.Alpha = 0f;
            FindBtn.Alpha = 0f;
            RankUpBtn.Alpha = 0f;
            Stats.Alpha = 0f;
            LevelProgress.Alpha = 0f;
            LevelUpBtn.Alpha = 0f;
            StatsBtn.Alpha = 0f;
            TriviaBtn.Alpha = 0f;

            TweenLite.To(Stars, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(Shards.BG, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(Shards.ShardsText, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(Shards.ShardProgress, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f,
                ScaleX = 1f
            }, kAnimationTag);

            TweenLite.To(FindBtn, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(RankUpBtn, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(mBottomLeftModule.StatsBar, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(LevelProgress, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(LevelUpBtn, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            TweenLite.To(TriviaBtn, 200, new TweenLiteArgs
            {
                Delay = 500,
                Alpha = 1f
            }, kAnimationTag);

            // A visible Description panel is hidden without animation and shown again when the
            // StatsBtn tween starts, so it reappears together with the delayed HUD fade; any other
            // active panel is left alone.
            var panel = ActivePanel?.Type == PanelType.Description ? ActivePanel : null;
            panel?.Hide(false);

            TweenLite.To(StatsBtn, 200, new TweenLiteArgs()
            {
                Delay = 500,
                Alpha = 1f,
                OnStart = (x, y) => panel?.Show(false)
            }, kAnimationTag);

        }

        /// <summary>
        /// Snaps all animated elements to their final alpha and scale. By default it also kills the
        /// running tagged tweens, which the cycle handlers use before rebuilding the screen.
        /// </summary>
        private void AnimateInComplete(bool killTweens = true)
        {
            if (killTweens)
            {
                TweenMax.KillAllByTag(kAnimationTag);
            }

            var children = mAbilityModule.AbilitiesRadio.Children;
            for (int i = 0; i < children.Count(); i++)
            {
                var obj = children[i];
                obj.Alpha = 1;
            }
            
            Stars.Alpha = 1f;
            Shards.BG.Alpha = 1f;
            Shards.ShardsText.Alpha = 1f;
            Shards.ShardProgress.ScaleX = 1f;
            Shards.ShardProgress.Alpha = 1f;
            FindBtn.Alpha = 1f;
            RankUpBtn.Alpha = 1f;
            Stats.Alpha = 1f;
            LevelProgress.Alpha = 1f;
            LevelUpBtn.Alpha = 1f;
            StatsBtn.Alpha = 1f;
            TriviaBtn.Alpha = 1f;
        }

        /// <summary>
        /// Stage position of the previous touch; NaN means no drag is under way, which the MOVE
        /// handler checks before rotating.
        /// </summary>
        private Vector2 mLastTouchPos = new Vector2();

        /// <summary>
        /// Rebuilds the screen for CurrentId. Data and visual state are refreshed first so the
        /// panel choice below sees the new Locked flag, and the touch and animation flags are
        /// cleared so no drag or clip state carries over from the previous figure.
        /// </summary>
        private void InitMinifigElements(bool refresh)
        {
            RefreshData(false);

            mLastTouchPos = Vector2.NaN;
            mIsMFTapped = false;
            mIsMFMoving = false;
            mIsAnimActive = false;
            mIsSlerping = false;
            mVfx = null;
            
            // The fixed camera is placed at the room's world position plus a constant offset.
            // Popping before pushing replaces the top camera instead of stacking another one on
            // each rebuild.
            var cam = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (cam != null)
            {
				cam.WorldPosition = MultiPurposeRoomController.Instance.GetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx").WorldPosition;
                cam.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);

				CameraDirector.PopCamera();
                CameraDirector.PushCamera(cam.GetComponent<CameraComponent>());
            }

            // If the room already holds a model and its details object they are reused and only
            // the idle clip is restarted; otherwise a new load starts for CurrentId.
            if (!CheckForExistingModels())
            {
                SetupMinifig3DModel(CurrentId);
            }
            else
            {
                SetMinifigAnimation("details_idle", true);
            }
            
            var panel = ActivePanel;
            // The panel is reset to Locked or Description on a refresh, when nothing is open, when
            // the open panel depends on the previous figure (Ability, Locked, Description, Gear),
            // or when the new figure is locked. An open Stats, Trivia, RankUp or LevelUp panel
            // stays and just receives the new id.
            if (refresh ||
                panel == null ||
                panel.Type == PanelType.Ability ||
                panel.Type == PanelType.Locked ||
                panel.Type == PanelType.Description ||
                panel.Type == PanelType.Gear ||
                IsMinifigLocked(CurrentId))
                OpenPanel(mVisualState.IsSet(VisualState.Locked) ? PanelType.Locked : PanelType.Description, animateTo:false, forceUpdate:true);
            else
                panel.SetData(CurrentId);
        }

        /// <summary>
        /// Order matters: the modules must exist before panels and buttons because the button
        /// properties read them, and the gear pips are looked up inside the gear module. Show comes
        /// after wiring so the first display has every control in place, then tutorials for this
        /// screen are checked.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            SetupModules(view as SwfMinifigDetailsMenuView);
            SetupSidePanels();
            SetupButtons();
            SetupUpGearPips();

            Show();
            
            TutorialManager.Instance?.CheckAndStartTutorials(RequiredScreen.MinifigDetails);
        }

        /// <summary>
        /// Creates one controller per PanelType value in enum order and subscribes to its close and
        /// update requests. The Gear panel also reports equips, character switches and gear-finding
        /// requests back to this controller.
        /// </summary>
        private void SetupSidePanels()
        {
            mSidePanels = new List<SidePanelControllerBase<PanelType>>();

            Enum.GetValues(typeof(PanelType)).Cast<PanelType>().ForEach(p => {
                var c = p.Controller();
                mSidePanels.Add(c);
                c.OnClose += OnSidePanelCloseRequested;
                c.OnRequestUpdate += OnRequestUpdate;
                c.Init();

                if (c is MinifigGearPanelController<PanelType>)
                {
                    var casted = c as MinifigGearPanelController<PanelType>;
                    casted.OnGearEquipped += OnNewGearEquipped;
                    casted.OnRequestChangeCharacter += OnRequestChangeCharacter;
                    casted.OnFindGear += OnFindGearClicked;
                }
            });
        }

        /// <summary>
        /// The SWF view itself serves as the ability module, and the three other modules are
        /// created here and added to the menu layer. Anchoring puts abilities 90 units from the top
        /// centre, the gear module at screen centre, bottom-left at bottom centre and bottom-right
        /// 30 units from the bottom right. The view's Pop event triggers teardown.
        /// </summary>
        private void SetupModules(SwfMinifigDetailsMenuView abilityModule)
        {
            mAbilityModule = abilityModule;
            mGearModule = new GearModule();
            mBottomLeftModule = new BottomLeftModule();
            mBottomRightModule = new BottomRightModule();

            mBottomLeftModule.Name = "BottomLeft";
            mBottomRightModule.Name = "BottomRight";

            var root = UIRootNode.Instance;
            root.AddToLayer(UILayer.Menu, mGearModule);
            root.AddToLayer(UILayer.Menu, mBottomLeftModule);
            root.AddToLayer(UILayer.Menu, mBottomRightModule);

            mAbilityModule.LegoAnchor(VerticalAnchor.TOP, 90, true);
            mAbilityModule.LegoAnchor(HorizontalAnchor.CENTER, 0, true);

            mGearModule.LegoAnchor(VerticalAnchor.CENTER, 0, true);
            mGearModule.LegoAnchor(HorizontalAnchor.CENTER, 0, true);

            mBottomLeftModule.LegoAnchor(VerticalAnchor.BOTTOM, 0, true);
            mBottomLeftModule.LegoAnchor(HorizontalAnchor.CENTER, 0, true);
            mBottomRightModule.LegoAnchor(VerticalAnchor.BOTTOM, 0, true);
            mBottomRightModule.LegoAnchor(HorizontalAnchor.RIGHT, 30, true);

            mAbilityModule.Pop += OnViewDestroyed;
        }

        /// <summary>
        /// Undoes the layer additions from SetupModules; the ability module is not removed here
        /// because it is the view itself.
        /// </summary>
        private void ClearModules()
        {
            var root = UIRootNode.Instance;
            root.RemoveFromLayer(UILayer.Menu, mBottomLeftModule);
            root.RemoveFromLayer(UILayer.Menu, mBottomRightModule);
            root.RemoveFromLayer(UILayer.Menu, mGearModule);
        }

        /// <summary>
        /// Touch input is only handled while the menu has focus; OnFocusOut removes the same
        /// handler so the subscriptions stay balanced.
        /// </summary>
        protected override void OnFocusIn()
        {
            InputManager.TouchEventCallback += OnTouchEvent;
            AnimateInElements();
        }

        protected override void OnFocusOut()
        {
            InputManager.TouchEventCallback -= OnTouchEvent;
            TweenMax.KillAllByTag(kAnimationTag);
        }

        /// <summary>
        /// Teardown when the view pops. It destroys the props and panels and unsubscribes from Pop.
        /// It also cancels any pending model load so its callback cannot reach this controller,
        /// then removes the modules and destroys the 3D room. mSidePanels is null afterwards, so
        /// ActivePanel returns null.
        /// </summary>
        private void OnViewDestroyed(object sender, EventArgs args)
        {
            mBackgroundProps?.Destroy();
            mBackgroundProps = null;

            mSidePanels.ForEach(p => p.OnDestroy());
            mSidePanels = null;

            mAbilityModule.Pop -= OnViewDestroyed;
            mMinifigLoader?.Cancel();
            mMinifigLoader = null;

            ClearModules();

            DestroyYourRoom();
        }
        
        /// <summary>
        /// Also called before leaving for the resource finder, so the room does not outlive the
        /// screen.
        /// </summary>
        public void DestroyYourRoom()
        {
            (MultiPurposeRoomController.Instance)?.DestroyRoom(mDetailsRoomContents);
        }
        
        private void ResetRoom(bool refresh)
        {
            // The room is reset from its template before InitMinifigElements, which reads
            // mDetailsRoomContents to find or load the model.
            mDetailsRoomContents = (MultiPurposeRoomController.Instance).ResetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx",
                MultiPurposeRoomController.Instance.MinifigRoomTemplate);
            
            InitMinifigElements(refresh);
            
        }

        /// <summary>
        /// Collects the navigation and action buttons, sets their labels and wires their taps. The
        /// combine button starts disabled and is enabled in OnModelLoadComplete. FindBtn and
        /// ActivateBtn share OnActivateClicked.
        /// </summary>
        private void SetupButtons()
        {
            mButtonList = new List<SwfButtonSimple>()
            {
                ArrowLeft,
                ArrowRight,
                RankUpBtn,
                LevelUpBtn,
                ActivateBtn,
                StatsBtn,
                TriviaBtn
            };

            CombineGearBtn.Notification.TF.SetText(1);
            CombineGearBtn.Notification.PlayAnimation();
            CombineGearBtn.TF.SetText(Text.BTN_GEAR_UP);
            LevelUpBtn.TF.SetText(Text.BUTTON_LEVEL_UP);
            ActivateBtn.TF.SetText(Text.BTN_BUILD_ME);
            FindBtn.TF.SetText(Text.BUTTON_ABILITY);
            TriviaBtn.TF.SetText(Text.BUTTON_TRIVIA);
            CombineGearBtn.Disabled = true;
            StatsBtn.TF.IsUpperCase = true;
            StatsBtn.TF.SetText(Text.STATS_TITLE);

            

            FindBtn.ButtonTap += OnActivateClicked;
            RankUpBtn.ButtonTap += OnRankUpClicked;
            LevelUpBtn.ButtonTap += OnLevelUpClicked;
            CombineGearBtn.ButtonTap += OnCombineClicked;
            ActivateBtn.ButtonTap += OnActivateClicked;

            ArrowLeft.ButtonTap += OnCyclePrevious;
            ArrowRight.ButtonTap += OnCycleNext;
            StatsBtn.ButtonTap += ShowStats;
            TriviaBtn.ButtonTap += ShowTrivia;

            LevelUpBtn.SetupId();
        }

        private void SetupUpGearPips()
        {
            mGearControllers = new List<GearPipController>();

            // Pip buttons are looked up by the names GearPip1, GearPip2, … in slot-enum order. A
            // missing button skips that slot, but pipIndex still advances, so each remaining pip
            // keeps the name that matches its slot's position.
            int length = Enum<MinifigGear.Slots>.Count;
            int pipIndex = 1;

            PlayerProfile profile = PlayerProfile.Instance;
            LogUtils.Assert(profile != null, "Unable to grab Player Profile instance.");
            Enum.GetValues(typeof(MinifigGear.Slots)).Cast<MinifigGear.Slots>().ForEach(slot =>
            {
                GearPipButton newButton = Pips.GetChildByName<GearPipButton>(string.Format("GearPip{0}", pipIndex));
                if (newButton != null)
                {
                    var controller = new GearPipController(slot, newButton);
                    controller.OnClick += OnGearButtonClicked;
                    mGearControllers.Add(controller);
                }

                pipIndex++;
            });
        }

        /// <summary>
        /// Three cases: a Gear panel showing another slot is hidden with animation and reopened for
        /// the new slot; a hidden panel is filled and opened directly; clicking the slot already on
        /// display does nothing.
        /// </summary>
        private void OnGearButtonClicked(MinifigGear.Slots slot)
        {
            var controller = mSidePanels.Find(c => c.Type == PanelType.Gear) as MinifigGearPanelController<MinifigDetailsMenuController.PanelType>;
            LogUtils.Assert(controller != null, "Unable to find Gear Panel.");
            if (controller != null)
            {
                if (controller.IsVisible && !(controller.TargetSlot == slot))
                {
                    controller.Hide(true, () => {
                        controller.SetData(CurrentId, slot);
                        OpenPanel(PanelType.Gear);
                    });
                }
                else if (!controller.IsVisible)
                {
                    controller.SetData(CurrentId, slot);
                    OpenPanel(PanelType.Gear);
                }
                else
                {
                    // Do nothing if the user hits the same slot as the controller is displaying stats for.
                }
            }
        }

        /// <summary>
        /// Stats and trivia open through OpenPanel, which returns early if that panel is already
        /// visible.
        /// </summary>
        private void ShowStats(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            OpenPanel(PanelType.Stats);
        }

        private void ShowTrivia(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            OpenPanel(PanelType.Trivia);
        }

        private void OnAbilitySelected(SwfRadio sender, string previous, string current)
        {
            // The radio reports the selected button's name; that checkbox's Off data holds the
            // ability index set in CreateAbilityCheckBox.
            var button = sender.GetButtonByName<AbilityCheckBox>(current);
            ShowAbilityPanel((int)button.Off.Data);
        }

        /// <summary>
        /// Builds one ability checkbox. It is named Ability{index}CheckBox and styled by rank, and
        /// both states show the ability image. A level badge appears only when the rank is above
        /// zero, and a notification appears when the ability can be upgraded right now; an unowned
        /// figure counts as rank 0.
        /// </summary>
        private AbilityCheckBox CreateAbilityCheckBox(int index)
        {
            AbilityCheckBox newBox = new AbilityCheckBox();
            newBox.Name = string.Format("Ability{0}CheckBox", index);
            newBox.Off.OnStateChanged += AbilityStateChanged;
            UpdateButtonStyle(newBox, index);
            
            // Configure all of the abilities with their graphics and stats.
            MinifigAbilityItem ability = mAbilityData[index];
            MinifigData minifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            int rank = 0;
            if (minifig != null && minifig.Growth.AbilityRanks.Count() > index)
            {
                rank = minifig.Growth.AbilityRanks[index];
            }

            // The image path is built from the ability's store image name with a "_ready.png"
            // suffix under Menus/images/abilities/.
            string imagePath = "Menus/images/abilities/" + ability.StoreImage + "_ready.png";
            SetAbilityItem(newBox.Off.Item, imagePath, rank);
            SetAbilityItem(newBox.On.Item, imagePath, rank);
            
            newBox.Level.LevelTF.SetText(rank);
            newBox.Level.Visible = rank > 0;

            newBox.Notification.SetNotificationCount(0, (CanAbilityLevelUp(ability, minifig, rank) ? 1 : 0));
            // Places the badge at the icon's right edge, pulled in by half its width and then
            // moved 10 units right; an icon at X 0 and width 80 with a badge 30 wide gives 0 + 80
            // − 15 + 10 = 75.
            newBox.Notification.X = newBox.Off.Item.X + newBox.Off.Item.Width - newBox.Notification.Width / 2 + 10;
            
            // This index is what OnAbilitySelected reads back to open the matching ability.
            newBox.Off.Data = index;
            newBox.Off.RefreshHitZone();
            return newBox;
        }

        /// <summary>
        /// Rank 0 shows only the locked placeholder and parks the Ready clip on its Locked frame;
        /// any higher rank shows the Ready clip on its Ready frame.
        /// </summary>
        private void SetAbilityItem(AbilityClip abilityItem, string imagePath, int rank)
        {
            abilityItem.Ready.Placeholder.SwapImage(imagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
            abilityItem.LockedPlaceholder.SwapImage(imagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
    
            abilityItem.Ready.GotoAndStop(rank == 0 ? "Locked" : "Ready");
            abilityItem.LockedPlaceholder.Visible = rank == 0;
            abilityItem.Ready.Visible = rank > 0;
        }

        /// <summary>
        /// The backer is 50 units wider than the ability row and centred in the module; a row 340
        /// wide gives a 390-wide backer at X = Bounds.Width/2 − 195.
        /// </summary>
        private void UpdateAbilityListBacker(float listWidth)
        {
            float width = listWidth + 50;

	        mAbilityModule.BG.ResizeWidth(width);

            mAbilityModule.BG.X = mAbilityModule.Bounds.Width / 2 - width / 2;
        }

        /// <summary>
        /// Sets button states to highlight correct graphics
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="state"></param>
        private void AbilityStateChanged(SwfButtonSimple sender, SwfButtonSimple.Labels state)
        {
            var button = sender.Parent as AbilityCheckBox;
            // The checkbox's position among the radio children is its ability index because
            // SetAbilities adds them in data order.
            int index = mAbilityModule.AbilitiesRadio.GetChildIndex(button);
            UpdateButtonStyle(button, index);
        }

        /// <summary>
        /// Both backgrounds jump to a frame named after the ability type in lower case, with
        /// "_locked" appended at rank 0 or below; an Ultimate ability at rank 0 uses
        /// "ultimate_locked". The Off state falls back to its pressed background when BG is null.
        /// </summary>
        private void UpdateButtonStyle(AbilityCheckBox button, int index)
        {
            MinifigData minifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            int rank = 0;
            if (minifig != null && minifig.Growth.AbilityRanks.Count() > index)
            {
                rank = minifig.Growth.AbilityRanks[index];
            }
            var ability = mAbilityData[index];
            SwfMovieClip offBackground = (SwfMovieClip)button.Off.BG ?? button.Off.BG_Pressed;
            SwfMovieClip onBackground = button.On.BG_Pressed;
            string type = ability.Type.ToString().ToLower();
            var stringType = rank <= 0 ? type + "_locked" : type;
            offBackground.GotoAndStop(stringType);
            onBackground.GotoAndStop(stringType);
        }
        /// <summary>
        /// Plays the unlock sequence after a rank-up completes. Each icon is set to its Activate
        /// frame and started by a timer delayed by 200·i, so the third icon starts at 400. Sorting
        /// the children by X keeps index i aligned with mAbilityData because SetAbilities lays them
        /// out left to right.
        /// </summary>
        private void ActivateAbilities()
        {
            var list = mAbilityModule.AbilitiesRadio.Children.OrderBy((d) => d.X).ToList ();
            for (int i = 0; i < list.Count; i++)
            {
                var child = list[i];
                var childMovie = (AbilityCheckBox)child;
                var movie = childMovie.Off.Item;
                var isUltimate = mAbilityData[i].Type == AbilityType.Ultimate;
                var timerWrapper = new TimerWrapper(200 * i);
                
                movie.LockedPlaceholder.Visible = true;
                movie.Ready.Visible = true;
                movie.Ready.GotoAndStop("Activate");
                // When the clip reaches the Ready frame, OnAbilityActivationComplete stops it
                // there and hides the glow.
                movie.Ready.AddFrameScript("Ready", OnAbilityActivationComplete);
                timerWrapper.SetEventArgs(movie.Ready);
                // Each handler stops its own timer and drops it from mAbilityActivationDelays, so
                // every delay fires once; the list holds the timers until then.
                timerWrapper.Tick += (timer, data) =>
                {
                    SwfMovieClip target = (SwfMovieClip) data.TimerData;
                    timer.Stop();
                    mAbilityActivationDelays.Remove(timer);
                    target.Play();
                  
                    movie.Glow.LoopTimeline = false;
                    movie.Glow.Play();
                };
                timerWrapper.Start();
                mAbilityActivationDelays.Add(timerWrapper);
            }
        }

        /// <summary>
        /// Frame-script callback: the Ready clip's parent is the ability clip whose glow is parked
        /// on its Hide frame.
        /// </summary>
        private void OnAbilityActivationComplete(MovieClip mc)
        {
            var abilityMovie = (AbilityClip)mc.Parent;
            mc.Stop();
            abilityMovie.Glow.GotoAndStop("Hide");
        }

        /// <summary>
        /// Hides the Ability panel with animation first, then fills it with the ability, current
        /// rank, figure level and gear level and opens it. The handlers are removed before being
        /// added so repeated opens leave one subscription each.
        /// </summary>
        private void ShowAbilityPanel(int index)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            MinifigAbilityItem data = mAbilityData[index];
            var controller = mSidePanels.Find(c => c.Type == PanelType.Ability) as AbilityPanelController<PanelType>;
            LogUtils.Assert(controller != null, "Unable to find the AbilityPanelController.");

            MinifigData minifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            int rank = 0;
            if (minifig != null && minifig.Growth.AbilityRanks.Count() > index)
            {
                rank = minifig.Growth.AbilityRanks[index];
            }
            int mfLevel = minifig == null ? 0 : minifig.Growth.Level;
            int gearLevel = minifig == null ? 0 : minifig.Growth.Gear.Level;

            if (controller != null)
            {
                controller.Hide(true, () => {
                    controller.SetData(data, rank, mfLevel, gearLevel);
                    OpenPanel(PanelType.Ability);
                    controller.OnAbilityUpgrade -= UpgradeMinifigAbility;
                    controller.OnFindMaterial -= OnFindMaterialsClicked;
                    controller.OnAbilityUpgrade += UpgradeMinifigAbility;
                    controller.OnFindMaterial += OnFindMaterialsClicked;
                });                
            }
        }

        private void UpgradeMinifigAbility(MinifigAbilityItem ability)
        {
            // See if the minifig has enough resources to upgrade ability
            // Send message to server to perform upgrade
            // Update client with state

            MinifigData minifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            // The next rank's cost is indexed by the current rank: with three RankCosts entries,
            // rank 2 uses index 2, while rank 3 falls back to an empty cost.
            int abilityIndex = mAbilityData.IndexOf(ability);
            int currentRank = minifig.Growth.AbilityRanks[abilityIndex];
            var cost = (ability != null && ability.RankCosts.Count > currentRank) ? ability.RankCosts[currentRank].Cost : new Dictionary<string, long>();

            if (CanAbilityLevelUp(ability, minifig, currentRank))
            {
                // Subtract currencies from Player's inventory.
                int currencyCost = 0;
                // Costs are applied as negative additions to the inventory; a cost of
                // {"SoftCurrency": 500} removes 500 and adds 500 to the tracked currency total.
                // The rank is then stored, tracking and achievement events fire, the server call
                // runs without being awaited, and an open Ability panel shows the new rank.
                cost.ForEach((resource) => {
                    if (resource.Key == "SoftCurrency") currencyCost += (int)resource.Value;
                    PlayerProfile.Instance.InventoryData.AddItem(resource.Key, -1 * resource.Value);
                });

                // Increase the level of the ability.
                MinifigManagerComponent.Instance.SetMinifigAbilityRank(CurrentId, abilityIndex, currentRank + 1);
                CreateCurrencySpentEvent(TRACKING_CURRENCY.TRACKING_CURRENCY_SOFT_CURRENCY_1, currencyCost, GetInternalItemID(minifig.StoreId),
                    currentRank + 1, 1, TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS, TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_ABILITY_LEVEL_UP, 0);
                CreateMinifigAbilityLevelUpEvent(CurrentId, abilityIndex, currentRank + 1);

                // Upload achievement that lets the Player know they upgraded an ability.
                AchievementManager.Instance.UpdateAchievements(ActivitySubType.UpgradeAbility, 1);

                // Let the server know about our upgraded ability.
                TorNetServerManager.Instance.SendUpgradeMinifigAbility(minifig.StoreId, abilityIndex, currentRank + 1, cost).FireAndForgetTask();

                // Refresh the UI to reflect the new ability rank.
                var controller = ActivePanel as AbilityPanelController<PanelType>;
                if (controller != null)
                {
                    int mfLevel = minifig == null ? 0 : minifig.Growth.Level;
                    int gearLevel = minifig == null ? 0 : minifig.Growth.Gear.Level;
                    controller.SetData(ability, currentRank + 1, mfLevel, gearLevel);
                }
            }
            else
            {
                // A blocked upgrade either queues a max-rank popup when the rank-cost table is
                // exhausted or a not-enough-resources popup with the soft-currency shortfall: a
                // cost of 500 with 320 owned gives 180. The branch depends only on the rank count,
                // so a failed gear or level check also ends in the resources popup.
                long currencyCost = 0;
                cost?.TryGetValue("SoftCurrency", out currencyCost);
                var playerCurrency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
                var difference = currencyCost - playerCurrency;
                if (currentRank >= ability.RankCosts.Count)
                {
                    var title = "Max Ability Reached";
                    var text = "Max ability rank reached. Need more rank costs in ability cost table.";
                    var popup = new NotificationPopupController(UILayer.Popup);
                    popup.PushQueued();
                    popup.SetTitle(title);
                    popup.SetDescription(text);
                    popup.SetButtonText(Text.BUTTON_OK);
                }
                else
                {
                    var noResourcePopup = new NotEnoughResourcesPopupController("SoftCurrency", difference);
                    noResourcePopup.PushQueued();
                }
            }
        }
        #endregion
        
        #region ActivePanel Accessors
        /// <summary>
        /// No open panel is reported as Description.
        /// </summary>
        public PanelType GetActivePanelType()
        {
            return ActivePanel?.Type ?? PanelType.Description;
        }

        /// <summary>
        /// Typed wrapper; the cast throws if the panel for the type is not a T.
        /// </summary>
        public T OpenPanel<T>(PanelType type, bool animateTo = true, bool forceUpdate = false) where T : SidePanelControllerBase<PanelType>
        {
            return (T)OpenPanel(type, animateTo, forceUpdate);
        }

        /// <summary>
        /// Returns an already visible panel untouched unless forceUpdate is set. Otherwise it
        /// updates the Description flag, shows StatsBtn on Description or Locked and TriviaBtn only
        /// on Description, hides every visible panel without animation, and shows the target. It
        /// also clears the ability selection unless the Ability panel is opening, refreshes
        /// highlights and passes CurrentId to the panel.
        /// </summary>
        public SidePanelControllerBase<PanelType> OpenPanel(PanelType type, bool animateTo = true, bool forceUpdate = false)
        {
            var panel = mSidePanels.Find(c => c.Type == type);
            if (panel.IsVisible &&
                !forceUpdate)
                return panel;


            mVisualState.Set(VisualState.Description, type == PanelType.Description);
            StatsBtn.Visible = mVisualState.IsSet(VisualState.Description) || type == PanelType.Locked;
            TriviaBtn.Visible = mVisualState.IsSet(VisualState.Description) && type != PanelType.Locked;

            // Under forceUpdate the target itself can be among the hidden panels; the check below
            // shows it again if it ended up hidden.
            mSidePanels?.Where(c => c.IsVisible).ForEach(c => c.Hide(false));
            if (!panel.IsVisible)
            {
                panel.Show(animateTo);
            }

            if (panel.Type != PanelType.Ability)
            {
                mAbilityModule.AbilitiesRadio.SetSelectedButton(string.Empty, false);
            }

            HighlightButtons();
            panel.SetData(CurrentId);
            GameSoundManager.Instance.PlaySound("play_menu_minifigs_details_in");
            return panel;
        }

        /// <summary>
        /// Closing any panel returns to Locked for a locked figure and to Description otherwise,
        /// forced so the panel data is reloaded.
        /// </summary>
        private void OnSidePanelCloseRequested(SidePanelControllerBase<PanelType> controller)
        {
            PanelType state = mVisualState.IsSet(VisualState.Locked) ? PanelType.Locked : PanelType.Description;
            OpenPanel(state, forceUpdate:true);
            GameSoundManager.Instance.PlaySound("play_menu_minifigs_details_out");
        }

        /// <summary>
        /// Panels ask for this after changing player data so visual state and HUD are recomputed.
        /// </summary>
        private void OnRequestUpdate()
        {
            RefreshData(true);
        }

        private void OnNewGearEquipped(GearItem gearItem, MinifigGear.Slots slot, string targetMFId)
        {
            // The HUD is refreshed only when the equip succeeds.
            if (MinifigManagerComponent.Instance.TryEquipMinifigGear(targetMFId, gearItem, slot))
            {
                RefreshData(false);
            }
        }

        /// <summary>
        /// Switches to another figure from the Gear panel: the current models are destroyed, then
        /// Init with the same list resets the room and selection. An id outside StoreIds keeps the
        /// previous index.
        /// </summary>
        private void OnRequestChangeCharacter(string storeId)
        {
            DestroyMinifig();
            Init(storeId, StoreIds);
        }
        #endregion

        #region Buttons
        /// <summary>
        /// Clears all flags and recomputes them for CurrentId. Description is on; Locked is set
        /// when the figure is not owned, Activate when it is locked but activatable, RankUp when it
        /// is owned with enough shards, LevelUp when it is owned, and GearComplete when its gear
        /// set is complete.
        /// </summary>
        private void RefreshData(bool refresh3D = false)
        {
            mVisualState.Reset();
            mVisualState.Set(VisualState.Description, true);
            mVisualState.Set(VisualState.Locked, IsMinifigLocked(CurrentId));
            mVisualState.Set(VisualState.Activate, CanActivate(CurrentId));
            mVisualState.Set(VisualState.RankUp, !IsMinifigLocked(CurrentId) && HasEnoughShardsForRankUp(CurrentId));
            mVisualState.Set(VisualState.LevelUp, !IsMinifigLocked(CurrentId));
            mVisualState.Set(VisualState.GearComplete, IsMinifigGearComplete(CurrentId));

            UpdateMenu(refresh3D);
        }

        /// <summary>
        /// A figure may level only while its level is below the player level, with the player level
        /// taken as at least 2, so at player level 1 a level-1 figure still qualifies.
        /// </summary>
        private bool CanMinifigLevelUp()
        {
            int pLevel = Math.Max(PlayerProfile.Instance.PlayerLevel, 2);
            MinifigData minifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            return (minifig != null && minifig.Growth.Level < pLevel);
        }

        /// <summary>
        /// Checks in order: a next rank and a cost entry exist, the gear level meets the ability
        /// requirement, the figure level meets the next rank's unlock level, and every cost
        /// resource is covered by inventory. A null figure counts as gear and level 0.
        /// </summary>
        private bool CanAbilityLevelUp(MinifigAbilityItem ability, MinifigData minifig, int currentRank)
        {
            if ((ability.Ranks.Count <= currentRank) || (!(ability.RankCosts.Count > currentRank)))
            {
                return false;
            }

            int minifigGear = (minifig == null) ? 0 : minifig.Growth.Gear.Level;
            if (minifigGear < ability.RequiredGearLevel)
            {
                return false;
            }

            int minifigLevel = (minifig == null) ? 0 : minifig.Growth.Level;
            if (minifigLevel < ability.Ranks[currentRank].UnlockLevel)
            {
                return false;
            }

            var rankCosts = ability.RankCosts[currentRank];
            foreach (var kvp in rankCosts.Cost)
            {
                var balance = PlayerProfile.Instance.InventoryData.ItemCount(kvp.Key);
                var cost = kvp.Value;
                if (balance < cost)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens the LevelUp panel and hooks its power-tick and level-animation events, removing
        /// them first so repeated opens do not add duplicates.
        /// </summary>
        private void OnLevelUpClicked(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            var comp = OpenPanel<LevelUpPanelController<PanelType>>(PanelType.LevelUp);
            comp.OnTickUpPower -= OnPowerTick;
            comp.OnTickUpPower += OnPowerTick;
            comp.OnTriggerLevelAnim -= TriggerLevelUpAnimation;
            comp.OnTriggerLevelAnim += TriggerLevelUpAnimation;
        }

        /// <summary>
        /// Hides the currency bar and builds the popup parameters from the gear tier and the power
        /// before and after the upgrade. It then clears the menu stack and pushes the gear-up popup
        /// on the details room without overlay or blur. Without tier info nothing is pushed and the
        /// bar stays hidden.
        /// </summary>
        private void ShowGearUpPopup(int gearLevel, MinifigGrowth oldVal, MinifigGrowth newVal)
        {
            FreemiumBarController.Instance.Visible = false;
            IMinifigAttributesCalculator attributesCalc = GameDatabase.Instance.GetMinifigAttributesCalculator(CurrentId);

            MinifigGearUpPopupController.GearUpPopupParams gearPopupParams = new MinifigGearUpPopupController.GearUpPopupParams() {
                MinifigId = CurrentId,
                TierInfo = MinifigManagerComponent.Instance.GetMinifigGearInfo(CurrentId, gearLevel),
                PreviousPowerLevel = attributesCalc.GetPowerLevel(oldVal),
                CurrentPowerLevel = attributesCalc.GetPowerLevel(newVal),
            };

            LogUtils.Assert(gearPopupParams.TierInfo != null, string.Format("No Tier Info available for {0} -> T{1}.", CurrentId, gearLevel));
            if (gearPopupParams.TierInfo != null)
            {
                var rankPopup = new MinifigGearUpPopupController();
                rankPopup.OnRankUpComplete += OnGearUpComplete;
                rankPopup.SetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
                UIMenuManager.Instance.PopAll();
                rankPopup.PushOnTop(new PopupPushParams(false) { RequiresOverlay=false, BlurScreen=false, AnimatePopUp=false });

                rankPopup.Play(gearPopupParams);
            }
        }

        /// <summary>
        /// Restores the currency bar, returns to the collection state and reopens details for the
        /// same figure, since PopAll removed this menu; the manager's gear-up flag is cleared last.
        /// </summary>
        private void OnGearUpComplete()
        {
            FreemiumBarController.Instance.Visible = true;
            var state = GameStateManager.Instance.GoToState<GSMinifigCollection>(new GSMinifigCollection());
            state?.ShowMinifigDetails(CurrentId);
            MinifigManagerComponent.Instance.mIsGearUpCompletable = false;
        }

        /// <summary>
        /// Snapshots the growth, attempts the gear-up and, on success, shows the popup with the old
        /// and new growth. The gear is copied separately so the snapshot keeps the earlier gear
        /// even if the gear object changes in place. gearLevel is read before the attempt and is
        /// what the popup's tier lookup receives.
        /// </summary>
        private void OnCombineClicked(object sender, EventArgs e)
        {
            MinifigData data = PlayerProfile.Instance.UnlockedMinifigs?.FirstOrDefault(kvp => kvp.Key == CurrentId).Value;
            LogUtils.Assert(data != null, "Unable to find unlocked minifig with store id of " + CurrentId + ".");

            if (data != null)
            {
                MinifigGrowth growthCopy = new MinifigGrowth(data.Growth);
                growthCopy.Gear = growthCopy.Gear.Copy();

                int gearLevel = data.Growth.Gear.Level;
                bool success = MinifigManagerComponent.Instance.TryGearUpMinifig(CurrentId);

                if (success)
                {
                    MinifigGrowth updatedGrowth = new MinifigGrowth(data.Growth);
                    ShowGearUpPopup(gearLevel, growthCopy, updatedGrowth);
                }
            }
        }

        /// <summary>
        /// Opens the RankUp panel used for activation; when it reports completion, the ability
        /// unlock sequence plays.
        /// </summary>
        private void OnActivateClicked(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            var panel = OpenPanel<RankUpPanelController<PanelType>>(PanelType.RankUp);
            panel.OnCompleteUpgrade -= ActivateAbilities;
            panel.OnCompleteUpgrade += ActivateAbilities;
        }

        /// <summary>
        /// A locked figure that cannot be activated goes straight to the resource finder for its
        /// shards, matching the FIND_SHARDS label set in UpdateMenu. Otherwise the RankUp panel
        /// opens with its find-shard request wired.
        /// </summary>
        private void OnRankUpClicked(object sender, EventArgs e)
        {
            if (mVisualState.IsSet(VisualState.Locked) && !mVisualState.IsSet(VisualState.Activate))
            {
                OnFindMaterialsClicked(CurrentId);
            }
            else
            {
                GameSoundManager.Instance.PlaySound("play_menu_select");
                var panel = OpenPanel<RankUpPanelController<PanelType>>(PanelType.RankUp);
                panel.OnFindShard -= OnFindMaterialsClicked;
                panel.OnFindShard += OnFindMaterialsClicked;
            }
        }

        /// <summary>
        /// The room is destroyed before the state switch and the finder opens for the given id;
        /// without a state manager nothing happens.
        /// </summary>
        private void OnFindMaterialsClicked(string id) 
        {
            GameSoundManager.Instance.PlaySound("play_menu_minifigs");
            var gameStateManager = GameStateManager.Instance;
            if(gameStateManager != null)
            {
                DestroyYourRoom();
                gameStateManager.GoToState<GSResourceFinder>(new GSResourceFinder(id));
                TrackingEventHelper.CreateFindFeatureAccessed (TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS);
            }
        }

        /// <summary>
        /// Gear variant: needs both an item and a state manager, and passes the required count to
        /// the finder.
        /// </summary>
        private void OnFindGearClicked(GearItem item, int required)
        {
            GameSoundManager.Instance.PlaySound("play_menu_minifigs");
            var gameStateManager = GameStateManager.Instance;
            if (item != null && gameStateManager != null)
            {
                DestroyYourRoom();
                gameStateManager.GoToState<GSResourceFinder>(new GSResourceFinder(item, required));
                TrackingEventHelper.CreateFindFeatureAccessed(TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS);
            }
        }

        /// <summary>
        /// Steps back with wrap-around: index 0 goes to StoreIds.Count − 1, so with three ids 0
        /// becomes 2. The models are then destroyed, tweens snapped to their final state, and the
        /// screen rebuilt without forcing a panel reset.
        /// </summary>
        private void OnCyclePrevious(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_minifigs_previous");
            mCurrentIdIndex = mCurrentIdIndex - 1 >= 0 ? mCurrentIdIndex - 1 : StoreIds.Count - 1;

            // This is a bit of a hack to fix the issue with cycling to an uncollected minifig
            // when you're currently on the stats panel and it trying to show.
            MinifigData mfToCheck = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            if(mfToCheck != null)
            {
                // An owned figure with no cost-table entry for its next rank gets the Description
                // panel before the rebuild.
                if (!GameDatabase.Instance.MinifigRankUpCostTable.ContainsKey((long)(mfToCheck.Growth.Rank + 1)))
                {
                    OpenPanel(PanelType.Description);
                }
            }

            DestroyMinifig();
            AnimateInComplete();
            Init(CurrentId, StoreIds, false);
        }

        private void OnCycleNext(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_minifigs_next");
            // Steps forward with wrap-around by modulo: with three ids, index 2 becomes 0. The
            // rest mirrors OnCyclePrevious.
            mCurrentIdIndex = (mCurrentIdIndex + 1) % StoreIds.Count;

            // This is a bit of a hack to fix the issue with cycling to an uncollected minifig
            // when you're currently on the stats panel and it trying to show.
            MinifigData mfToCheck = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            if(mfToCheck != null)
            {
                if (!GameDatabase.Instance.MinifigRankUpCostTable.ContainsKey((long)(mfToCheck.Growth.Rank + 1)))
                {
                    OpenPanel(PanelType.Description);
                }
            }

            DestroyMinifig();
            AnimateInComplete();
            Init(CurrentId, StoreIds, false);
        }

        /// <summary>
        /// Turns the visual flags into visibility. Activate replaces RankUp, which also needs the
        /// player level to reach the gated-content threshold, and locked figures hide level, pips,
        /// gear, level-up and stats. The combine button appears only with a complete gear set, and
        /// the rank button reads FIND_SHARDS for a locked figure that cannot be activated. FindBtn
        /// stays hidden, and the character data is filled last.
        /// </summary>
        private void UpdateMenu(bool update3D = false)
        {
            bool showPlaceholderActivate = mVisualState.IsSet(VisualState.Locked) && !mVisualState.IsSet(VisualState.Activate);
            bool canShowRankUp = PlayerProfile.Instance.PlayerLevel >= GameDatabase.Instance.LevelGatedContent["Brick Finder"];

            ActivateBtn.Visible = mVisualState.IsSet(VisualState.Activate);
            RankUpBtn.Visible = !ActivateBtn.Visible && canShowRankUp;
            LevelProgress.Visible = !mVisualState.IsSet(VisualState.Locked);
            Pips.Visible = !mVisualState.IsSet(VisualState.Locked);
            GearLevelContainer.Visible = !mVisualState.IsSet(VisualState.Locked);
            LevelUpBtn.Visible = !mVisualState.IsSet(VisualState.Locked);
            CombineGearBtn.Visible = mVisualState.IsSet(VisualState.GearComplete);            
            RankUpBtn.TF.SetText(showPlaceholderActivate ? Text.FIND_SHARDS : Text.RANK_UP);
            HighlightButtons();

            Stats.Visible = !mVisualState.IsSet(VisualState.Locked);
            FindBtn.Visible = false;
            
            UpdateCharacterData(CurrentId);
        }

        /// <summary>
        /// A figure can rank up when the rank cost table has an entry for its next rank; unowned
        /// figures cannot.
        /// </summary>
        private bool CanMinifigRankUp(string storeId)
        {
            MinifigData mfData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
            if(mfData == null)
            {
                return false;
            }

            // If we have a full rank then there should be nothing after it.
            bool containsNextRank = GameDatabase.Instance.MinifigRankUpCostTable.ContainsKey((long)(mfData.Growth.Rank + 1));
            return containsNextRank;
        }

        /// <summary>
        /// A button is highlighted when its flag is set and its own panel is not open; level-up
        /// also needs CanMinifigLevelUp. At max rank the shard display is hidden and the rank
        /// button disabled. Each notification needs a highlight plus affordability: rank-up also
        /// needs the button enabled, and the activate badge uses the rank-up cost check.
        /// </summary>
        private void HighlightButtons()
        {
            var panelType = ActivePanel?.Type;

            RankUpBtn.Highlighted = mVisualState.IsSet(VisualState.RankUp) && panelType != PanelType.RankUp;
            LevelUpBtn.Highlighted = mVisualState.IsSet(VisualState.LevelUp) && panelType != PanelType.LevelUp && CanMinifigLevelUp(CurrentId);
            ActivateBtn.Highlighted = mVisualState.IsSet(VisualState.Activate) && panelType != PanelType.RankUp;

            MinifigData data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(CurrentId);
            int rank = (data == null) ? 0 : data.Growth.Rank;
            bool isAtMaxRank = rank >= MinifigUIUtils.GetMinifigMaxRank();
            if (isAtMaxRank)
            {
                Shards.ShardsText.Visible = false;
                Shards.ShardProgress.Visible = false;
                RankUpBtn.Disabled = true;
            }
            else
            {
                Shards.ShardsText.Visible = true;
                Shards.ShardProgress.Visible = true;
                RankUpBtn.Disabled = false;
            }

            bool canRankUp = CanAffordMinifigRankUpCost(CurrentId);
            bool canDisplayRankUpNotifications = (RankUpBtn.Highlighted && !RankUpBtn.Disabled) && canRankUp;
            bool canDisplayLevelUpNotifications = LevelUpBtn.Highlighted && CanAffordMinifigLevelUpCost(CurrentId);
            bool canDisplayActivateNotifications = ActivateBtn.Highlighted && canRankUp;
            RankUpBtn.Notification.SetNotificationCount(canDisplayRankUpNotifications ? 1 : 0, 0);
            LevelUpBtn.Notification.SetNotificationCount(0, canDisplayLevelUpNotifications ? 1 : 0);
            ActivateBtn.Notification.SetNotificationCount(canDisplayActivateNotifications ? 1 : 0, 0);
        }

        /// <summary>
        /// While XP is still required, levelling needs enough MinifigXP and a figure level below
        /// the player level (taken as at least 2). When the required XP is zero, the answer is
        /// whether the rank cost table has a key for the figure's level + 1.
        /// </summary>
        private bool CanMinifigLevelUp(string storeId)
        {
            long xp = PlayerProfile.Instance.InventoryData.ItemCount("MinifigXP");
            MinifigData mfData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
            if (MinifigManagerComponent.Instance.GetExpRequiredToLevelUpMinifig(storeId) != 0)
            {
                int pLevel = Math.Max(PlayerProfile.Instance.PlayerLevel, 2);

                return (xp >= MinifigManagerComponent.Instance.GetExpRequiredToLevelUpMinifig(storeId) &&
                    mfData.Growth.Level < pLevel);
            }
            else
            {
                return GameDatabase.Instance.MinifigRankUpCostTable.ContainsKey((long)(mfData.Growth.Level + 1));
            }
        }

        private bool CanAffordMinifigLevelUpCost(string storeId)
        {
            long coins = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            long cost = MinifigManagerComponent.Instance.GetCurrencyRequiredToLevelUpMinifig(storeId);

            // A zero cost counts as no level-up being available, so the result is false rather
            // than true.
            if (cost == 0)
            {
                return false;
            }

            return (coins >= cost);
        }

        /// <summary>
        /// Same rule for ranking up: a zero cost returns false, otherwise the soft-currency balance
        /// must reach the cost.
        /// </summary>
        private bool CanAffordMinifigRankUpCost(string storeId)
        {
            long coins = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            long cost = MinifigManagerComponent.Instance.GetRankCostRequirement(storeId);

            if (cost == 0)
            {
                return false;
            }

            return (coins >= cost);
        }
        #endregion

        /// <summary>
        /// Unowned figures are shown with MinifigGrowth.Locked so power, gear, rank and abilities
        /// still render. Power comes from the figure's attribute calculator, then gear, shards,
        /// level, abilities and the info box are refreshed in turn.
        /// </summary>
        private void UpdateCharacterData(string storeId)
        {
            GameDatabase gameDb = GameDatabase.Instance;
            MinifigManagerComponent component = MinifigManagerComponent.Instance;

            MinifigData data = component.GetUnlockedMinifigByStoreId(storeId);
            MinifigGrowth targetGrowth = (data == null) ? MinifigGrowth.Locked : data.Growth;

            IMinifigAttributesCalculator attributesCalc = gameDb.GetMinifigAttributesCalculator(storeId);
            int power = attributesCalc.GetPowerLevel(targetGrowth);
            PowerTF.SetText(power.ToString());
            SetGearScore(targetGrowth.Gear.Level);
            SetGear(storeId);
            SetShardProgress(storeId, targetGrowth.Rank);
            SetLevelProgress(storeId);
            SetAbilities(storeId);

            SetRandomInfoPopup(storeId);
        }

        private void SetRandomInfoPopup(string storeId)
        {
            FastRandom fastRandom = new FastRandom();
            int randomResult = fastRandom.Next(0, 2); //50/50 chance of either stats or trivia being displayed each time
            // A result of 0 shows trivia, anything else shows stats.
            if (randomResult == 0)
            {
                SetTriviaInfoPopup(storeId);
            }
            else
            {
                SetStatInfoPopup(storeId);
            }
        }

        /// <summary>
        /// Picks one unlocked trivia entry at random. The number shown is its position in the
        /// unlocked list plus one, so the first unlocked entry shows 1. Anti-spill is turned off
        /// and the description truncated to fit.
        /// </summary>
        private void SetTriviaInfoPopup(string storeId)
        {
            MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(storeId);
            var availableTrivia = minifigItem.Trivia.Where(t => t.GetIsUnlockedForMinifig(storeId)).ToList();
            int availableTriviaCount = availableTrivia.Count;
            if (availableTriviaCount == 0)
            {
                //We don't actually have any unlocked trivia for this minifig. This is a sign that
                //something is wrong because we should never have minifigs unlocked without any trivia.
                //As a fallback we'll just go to the normal stats.
                SetStatInfoPopup(storeId);
                return;
            }
            FastRandom fastRandom = new FastRandom();
            int randomIndex = fastRandom.Next(0, availableTriviaCount);

            mBottomRightModule.TriviaInfo.DescriptionTF.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.None;

            MinifigTriviaItem randomTrivia = availableTrivia[randomIndex];
            mBottomRightModule.TriviaInfo.IndexTF.SetText(randomIndex + 1);
            mBottomRightModule.TriviaInfo.TitleTF.SetText(randomTrivia.Title);
            mBottomRightModule.TriviaInfo.DescriptionTF.SetText(randomTrivia.Description);
            mBottomRightModule.TriviaInfo.DescriptionTF.Truncate();

            mBottomRightModule.StatsInfo.Visible = false;
            mBottomRightModule.TriviaInfo.Visible = true;
        }

        /// <summary>
        /// Unowned figures hide both info boxes. Otherwise the first three special primary stats
        /// fill StatTitleTF0–2 and StatValueTF0–2, skipping any field not found.
        /// </summary>
        private void SetStatInfoPopup(string storeId)
        {
            MinifigData data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
            if(data == null)
            {
                mBottomRightModule.StatsInfo.Visible = false;
                mBottomRightModule.TriviaInfo.Visible = false;
                return;
            }

            MinifigAttributes attr = GameDatabase.Instance.GetMinifigAttributesCalculator(storeId).GetAttributes(data.Growth);
            for (int i = 0; i < 3; ++i)
            {
                LogUtils.Assert(MinifigAttributes.SpecialPrimaryStats.Count > i, 
                    string.Format("Missing special primary stats! UI assumes there are at least {0}", i + 1));

                MinifigAttributeId attributeId = MinifigAttributes.SpecialPrimaryStats[i];
                SwfTextfield statLabel = mBottomRightModule.StatsInfo.GetChildByName<SwfTextfield>(string.Format("StatTitleTF{0}", i));
                SwfTextfield statValue = mBottomRightModule.StatsInfo.GetChildByName<SwfTextfield>(string.Format("StatValueTF{0}", i));
                if (statLabel != null)
                {
                    statLabel.SetText(attributeId.LocName());
                }

                if (statValue != null)
                {
                    statValue.SetText(attr[attributeId]);
                }
            }

            mBottomRightModule.StatsInfo.Visible = true;
            mBottomRightModule.TriviaInfo.Visible = false;
        }

        /// <summary>
        /// The gear rank clip goes to frame score − 1, so gear score 3 shows frame 2. The container
        /// is centred under PowerTF and shifted by half the space the auto-sized label leaves
        /// unused: a label 60 wide holding 50 of text moves it 5 units further left.
        /// </summary>
        private void SetGearScore(int score)
        {
            Stats.GearRank.GotoAndStop(score - 1);
            
            GearLevelContainer.GearTF.SetText(Text.SUBTITLE_GEAR);
            GearLevelContainer.GearScoreTF.SetText(score.ToString());
            GearLevelContainer.GearScoreTF.TextColor = MinifigUIUtils.GetGearRankColor(score);

            float autoWidthCorrection = GearLevelContainer.GearTF.Width - GearLevelContainer.GearTF.RawTextField.TextWidth;
            GearLevelContainer.X = PowerTF.X + (PowerTF.Width / 2) - (GearLevelContainer.Width / 2) - (autoWidthCorrection  / 2);
        }

        private void SetGear(string minifigId)
        {
            // Every pip controller is pointed at the figure so its clicks and display refer to it.
            mGearControllers.ForEach(x => x.MinifigId = minifigId);
        }

        private void SetShardProgress(string storeId, int rank)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            GameDatabase gameDb = GameDatabase.Instance;

            // The shard count is the inventory count stored under the figure's own store id;
            // progress is measured against the manager's requirement, and the star strip shows the
            // rank.
            long mfShards = profile.InventoryData.ItemCount(storeId);
            long rankRequirement = MinifigManagerComponent.Instance.GetShardRequirement(storeId);
            MinifigUIUtils.SetShardProgress(mfShards, rankRequirement, Shards.ShardProgress, Shards.ShardsText.ShardsTF, 
                                            Shards.ShardProgress.Complete, Shards.ShardProgress.fillbar);
            MinifigUIUtils.SetRankOnStarStrip(Stars, rank);
        }

        private void SetLevelProgress(string storeId)
        {
            GameDatabase gameDb = GameDatabase.Instance;
            MinifigData data = MinifigManagerComponent.Instance?.GetUnlockedMinifigByStoreId(storeId);

            // For an unowned figure the level text keeps its previous value; UpdateMenu hides the
            // container in that case.
            if (data != null)
            {
                LevelProgress.LevelTF.SetText(data.Growth.Level.ToString());
                LevelProgress.LevelTitleTF.SetText(Text.LEVEL_ABBR);
            }
        }

        /// <summary>
        /// Rebuilds the ability row: buttons and children are cleared, then one checkbox per
        /// ability is placed at the running X, each adding its width minus 15 so boxes overlap.
        /// Four 100-wide boxes bring x to 340; spacing is 12/4 = 3, so the row sits at
        /// Bounds.Width/2 − 170 + 3. Selection is cleared and the handler re-wired without
        /// duplicates.
        /// </summary>
        private void SetAbilities(string storeId)
        {
            GameDatabase gameDb = GameDatabase.Instance;
            MinifigItem minifigItem = gameDb.TryGetMinifigItem(storeId);

            mAbilityData = minifigItem?.Abilities.Values.ToList();
            LogUtils.Assert(mAbilityData != null, "Unable to grab ability data for minifig with store id of " + storeId + ".");

            mAbilityModule.AbilitiesRadio.ClearButtons();
            var spacing = (12f / mAbilityData.Count);

            mAbilityModule.AbilitiesRadio.RemoveAllChildren();
            float x = 0;
            for (int i = 0; i < mAbilityData.Count; ++i)
            {
                AbilityCheckBox newBox = CreateAbilityCheckBox(i);
                float width = newBox.Width - 15;
                newBox.X = i == 0 ? 0 : x;
                x += width;
                mAbilityModule.AbilitiesRadio.AddChild(newBox);
            }

            mAbilityModule.AbilitiesRadio.X = mAbilityModule.Bounds.Width / 2 - x / 2 + spacing;

            // Update the width of the list to depends on the width of the abilities.
            UpdateAbilityListBacker(x);

            mAbilityModule.AbilitiesRadio.UpdateButtons();
            mAbilityModule.AbilitiesRadio.SetSelectedButton(string.Empty, false);
            mAbilityModule.AbilitiesRadio.OnSelectedButtonChanged -= OnAbilitySelected;
            mAbilityModule.AbilitiesRadio.OnSelectedButtonChanged += OnAbilitySelected;
        }

        /// <summary>
        /// Passes straight through to the base implementation.
        /// </summary>
        public override void Hide(bool animate = true, TweenDelegate onComplete = null)
        {
            base.Hide(animate, onComplete);
        }

        /// <summary>
        /// Compares the shards in inventory with the manager's requirement; an equal count is
        /// enough.
        /// </summary>
        private bool HasEnoughShardsForRankUp(string storeId)
        {
            long mfShards = PlayerProfile.Instance.InventoryData.ItemCount(storeId);
            long rankRequirement = MinifigManagerComponent.Instance.GetShardRequirement(storeId);

            return mfShards >= rankRequirement;
        }

        #region 3D Model Setup
        /// <summary>
        /// Loads the figure's template into the room's MinifigNode, disabled and with a spinner. A
        /// pending load is cancelled first so only the latest load reaches OnModelLoadComplete.
        /// </summary>
        private void SetupMinifig3DModel(string storeId)
        {
            MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(storeId);
            var minifigHolder = mDetailsRoomContents.GetChildByName("MinifigNode", false);
            CenterHolder();// Temp

            mMinifigLoader?.Cancel();
            mMinifigLoader = DLCManager.Instance.LoadGameObject(minifigHolder, minifigItem.Template, CreateOptions.Disabled, Spinner.MakeSpinnerForAsyncMinifigLoad(minifigHolder), OnModelLoadComplete);
        }

        /// <summary>
        /// Null or disposed models are ignored with a warning, leaving mMinifigLoader as it was.
        /// Otherwise the model is stored, given a separate render layer when the figure is locked,
        /// and set to idle. Its details then load without being awaited, and the combine button
        /// becomes usable once a model exists.
        /// </summary>
        private void OnModelLoadComplete(GameObject model)
        {
            if (model == null || model.IsDisposed())
            {
                LogUtils.Warning(string.Format("Bad data being set in. Model -> {0} || Disposed -> {1}.", model, model?.IsDisposed()));
                return;
            }

            mMinifigLoader = null;
            mCurrentModel = model;
            mCurrentModel.RenderLayers = IsMinifigLocked(CurrentId) ? "2000" : "";
            SetMinifigAnimation("details_idle", true);

            LoadDetailsAndActivateCamAsync().FireAndForgetTask();

            CombineGearBtn.Disabled = false;
        }

        /// <summary>
        /// Returns false when the model has no details path, when loading is cancelled, or when
        /// nothing is created. On success the details node's animations are bound to the model and
        /// the idle clip is restarted now that the details animator exists.
        /// </summary>
        private async Task<bool> LoadModelDetailsAsync(GameObject model)
        {
            string templatePath = model?.GetComponent<MinifigDetailsComponent>()?.DetailsFilePath;
            if (string.IsNullOrEmpty(templatePath)) 
                return false;

            var minifigHolder = mDetailsRoomContents.GetChildByName("MinifigNode", false);
            try
            {
                mCurrentModelDetails = await TemplateUtils.CreateObjectAsync(minifigHolder, templatePath, cancellationToken:default(CancellationToken));
            }
            catch (OperationCanceledException)
            {
                mCurrentModelDetails = null;
            }

            if (mCurrentModelDetails == null) return false;

            model?.GetComponent<RuntimeAnimationBinderComponent>()?.AddAnimation(mCurrentModelDetails.NodeId);
            SetMinifigAnimation("details_idle", true);
            return true;
        }
        
        /// <summary>
        /// Applies the aspect-based X offset to the holder, between 0 and −0.05.
        /// </summary>
        private void CenterHolder()
        {
            var minifigHolder = mDetailsRoomContents.GetChildByName("MinifigNode", false);
            HorizontallyPositionObject(minifigHolder, 0, -.05f);
        }
        
        /// <summary>
        /// Resets the holder to the world origin, then positions the model itself between 0.04 and
        /// −0.17; a null or disposed room stops it with a warning.
        /// </summary>
        private void CenterMinifig()
        {
            if ((mDetailsRoomContents == null) || mDetailsRoomContents.IsDisposed())
            {
                LogUtils.Warning("Warning: Details Room is null or disposed.");
                return;
            }


            var anchorObject = mDetailsRoomContents.GetChildByName("MinifigNode", false);
            anchorObject.WorldPosition = default(Vector3);
            HorizontallyPositionObject(mCurrentModel, .04f, -.17f);
        }

        /// <summary>
        /// Interpolates X between min and max by aspect ratio, from 4:3 (t = 0) to 21:9 (t = 1). A
        /// left inset shifts both ends by 0.03. At exactly 16:9 the method returns without moving
        /// anything. With min 0.04, max −0.17 and ratio 2.0, t ≈ 0.80 and X ≈ −0.13. Only X
        /// changes; Y and Z are kept.
        /// </summary>
        private void HorizontallyPositionObject(GameObject target, float min, float max)
        {
            if (LayoutUtils.GetInsets().Left > 0)
            {
                min += .03f;
                max += .03f;
            }

            Rectangle bounds = UIRootNode.Instance.ScaledBounds;

            // split the difference between xel super and mdpi stretching slightly negatively
            float aspectRatio = GameMath.RoundToSignificant(bounds.Width / bounds.Height, 3, 10);

            // rounding here to remove floating point errors since we're comparing to a constant
            const float m = 1.33f; // generally speaking 4:3
            const float n = 1.78f; // this is 16:9
            const float o = 2.17f; // this is the epic 21:9 aspect ratio page

            if (aspectRatio == n) return; // this is the base so bail here

            Vector2 anchorPos = mGearModule.MinifigAnchor.LocalToGlobal(Vector2.Zero);

            if (target != null && !target.IsDisposed())
            {
                float t = (aspectRatio - m) / (o - m);
                float newPos = GameMath.Lerp(min, max, t);
                target.WorldPosition = new Vector3(newPos, target.WorldPosition.Y, target.WorldPosition.Z);
            }
        }
        #endregion
        /// <summary>
        /// Stores the props object so OnViewDestroyed can destroy it.
        /// </summary>
        private void OnBackgroundPropsLoaded(GameObject props)
        {
            mBackgroundProps = props;
        }

        /// <summary>
        /// Sets the clip on the details animator, and also on the model when its runtime binder
        /// knows the clip. Non-looping clips subscribe OnMinifigAnimDone and set mIsAnimActive,
        /// which blocks drag rotation and tap cheers until the clip ends.
        /// </summary>
        private void SetMinifigAnimation(string anim, bool isLoop)
        {
            if (mCurrentModelDetails != null)
            {
                var animatorComp = mCurrentModelDetails.GetComponent<EmbeddedAnimatorComponent>();
                if (animatorComp != null)
                {
                    animatorComp.CurrentClipName = anim;
                    animatorComp.Loop = isLoop;
                    animatorComp.TimeScale = 1;

                    if (!isLoop)
                    {
                        animatorComp.EventHandlers += OnMinifigAnimDone;
                        mIsAnimActive = true;
                    }
                }
            }
            if (mCurrentModel != null)
            {
                var rtAnimComp = mCurrentModel.GetComponent<RuntimeAnimationBinderComponent>();
                if (rtAnimComp != null && rtAnimComp.GetClipIndex(anim) >= 0)
                {
                    rtAnimComp.CurrentClipName = anim;
                    rtAnimComp.Loop = isLoop;
                    rtAnimComp.TimeScale = 1;

                    if (!isLoop)
                    {
                        rtAnimComp.EventHandlers += OnMinifigAnimDone;
                        mIsAnimActive = true;
                    }
                }
            }
        }

        private int GetMinifigRank(string storeId)
        {
            // −1 stands for a figure the player does not own.
            return MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId)?.Growth.Rank ?? -1;
        }

        private bool CanActivate(string storeId)
        {
            // Activation is offered only for locked figures that the manager reports as
            // activatable.
            return IsMinifigLocked(storeId) && MinifigManagerComponent.Instance.CanActivateMinifig(storeId);
        }

        private bool IsMinifigGearComplete(string storeId)
        {
            MinifigData data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
            return data?.Growth.Gear.IsGearSetComplete() ?? false;
        }

        /// <summary>
        /// Without a profile every figure counts as locked.
        /// </summary>
        private bool IsMinifigLocked(string storeId)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            if (profile == null)
            {
                return true;
            }

            return !profile.UnlockedMinifigs.ContainsKey(storeId);
        }
        
        /// <summary>
        /// Destroys both the model and its details object and clears the fields so later animation
        /// and camera calls find nothing stale.
        /// </summary>
        private void DestroyMinifig()
        {
            if (mCurrentModel != null)
            {
                mCurrentModel.Destroy();
                mCurrentModel = null;
            }

            if (mCurrentModelDetails != null)
            {
                mCurrentModelDetails.Destroy();
                mCurrentModelDetails = null;
            }
        }

        private void TriggerLevelUpAnimation()
        {
            // The level-up effect is created under the model and kept in mVfx so OnMinifigAnimDone
            // can destroy it when the clip ends.
            mVfx = TemplateUtils.CreateObject(mCurrentModel, "Templates/VFX/minifigs/vfx_minifig_level_up_scene.tx");
            SetMinifigAnimation("level_up", false);
        }

        /// <summary>
        /// Handle the end of the MF animation clips
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMinifigAnimDone(object sender, AnimatorEventArgs e)
        {
            // Only the clip-end event matters: the idle loop resumes, this handler is removed from
            // every animator on the sender, the effect is destroyed and the animation lock
            // released.
            if (e.Name == "clipEnd")
            {
                SetMinifigAnimation("details_idle", true);

                // Remove me
                ((sender as GameObject).GetComponents<BaseAnimatorComponent>())
                    .ForEach(anim => { anim.EventHandlers -= OnMinifigAnimDone; });

                mVfx?.Destroy();
                mVfx = null;
                mIsAnimActive = false;
            }
        }

        private void OnPowerTick(int newPower)
        {
            PowerTF.SetText(newPower.ToString());
        }

        /// <summary>
        /// BEGIN records the position and marks a tap if the ray hits the model; MOVE turns a
        /// tapped model around its up axis; END plays a cheer for a tap without drag, or otherwise
        /// starts the return-to-rest timer.
        /// </summary>
        private void OnTouchEvent(TouchEventArgs obj)
        {
            // Ignore touch events on the stage level.
            if (obj.Target == UIRootNode.Instance.Stage) return;

            // What type of input was it? 
            if (obj.Type == TouchEventArgs.TouchType.BEGIN)
            {
                mLastTouchPos = obj.StagePos;
                // Did I touch the minifig
                if (CheckForMinifigCollision(obj.GlobalPos))
                {
                    mIsMFTapped = true;
                    TryActivateDetailsCam();
                }
            }
            else if (obj.Type == TouchEventArgs.TouchType.MOVE)
            {
                // Rotate
                if (mIsMFTapped && !mLastTouchPos.IsNaN && !mIsAnimActive)
                {
                    var world = Ixtarex.Engine.GameApplication.Instance.World;
                    var mainCam = world.MainCamera.GameObject;
                    var lastPos = mLastTouchPos;
                    var currPos = obj.StagePos;
                    var deltaPos = currPos - lastPos;

                    float deltaPosX = deltaPos.X;

                    var modelGO = mCurrentModel;
                    var lastPosition = modelGO.LocalPosition;

                    // Turn speed depends on the angle between the model and its parent: 110–130
                    // divides the drag by 4, 130–140 by 8, 140–160 by 16, 160–175 uses a step of 1
                    // and just above 175 up to 179 a step of 0. Other angles use the full drag,
                    // and a 40-unit drag at 120 degrees turns 10 degrees.
                    var anglebetween = Quaternion.AngleBetween(modelGO.WorldRotation, modelGO.Parent.WorldRotation);
                    var camAngle = anglebetween.Degrees;

                    if (camAngle >= 110 && camAngle < 130)
                        deltaPosX /= 4;
                    else if (camAngle >= 130 && camAngle < 140)
                        deltaPosX /= 8;
                    else if (camAngle >= 140 && camAngle < 160)
                        deltaPosX /= 16;
                    else if (camAngle >= 160 && camAngle <= 175)
                        deltaPosX = 1;
                    else if (camAngle >= 175 && camAngle <= 179)
                        deltaPosX = 0;

                    Vector3 euler = Vector3.Up * deltaPosX;
                    modelGO.Rotate(Quaternion.FromEulerDeg(euler), GameObject.Space.Object);
                    // The position is restored after rotating so the turn cannot shift the model.
                    modelGO.LocalPosition = lastPosition;

                    mLastTouchPos = currPos;
                    mIsMFMoving = true;
                }
            }
            else if (obj.Type == TouchEventArgs.TouchType.END)
            {
                // A tap without drag, with no return or clip running, plays the cheer; any other
                // release starts the return.
                if (!mIsMFMoving &&
                    mIsMFTapped &&
                    !mIsSlerping &&
                    !mIsAnimActive)
                    TriggerCheerAnimation();
                else
                {
                    mIsMFMoving = false;
                    // Start timer to slerp head to position
                    if (mSlerpTimer != null)
                    {
                        mSlerpTimer.Tick -= OnSlerpTick;
                        mSlerpTimer.Stop();
                    }
                    // Each tick turns the model up to 15 degrees toward its parent's rotation, so
                    // a model 90 degrees off needs six ticks.
                    mSlerpTimer = new Timer(10);
                    mSlerpTimer.Tick += OnSlerpTick;
                    mSlerpTimer.Start();
                    mIsSlerping = true;
                }

                mLastTouchPos = Vector2.NaN;
                mIsMFTapped = false;
            }
        }

        /// <summary>
        /// Casts a line from the screen point through the main camera, rotates its end from up to
        /// front and tests it against every touch collider on the model; no model means no hit.
        /// </summary>
        private bool CheckForMinifigCollision(Vector2 screenPosition)
        {
            var world = GameApplication.Instance.World;
            var activeCam = world.MainCamera;
            var line = activeCam.ScreenToWorld(screenPosition);
            line.End = Quaternion.FromToRotation(Vector3.Up, Vector3.Front) * line.End;

            return mCurrentModel?.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(line)) ?? false;
        }

        private void TriggerCheerAnimation()
        {
            SetMinifigAnimation("level_up", false);
        }

        /// <summary>
        /// Stops the timer and clears mIsSlerping once the rotation matches the parent's, or at
        /// once if the model is gone or destroyed.
        /// </summary>
        private void OnSlerpTick(object sender, EventArgs e)
        {
            // Grab the anchor and lerp it towards the identity rotation.
            GameObject curr = mCurrentModel;
            if (curr != null && !curr.Destroyed)
            {
                curr.WorldRotation = Quaternion.RotateTowards(curr.WorldRotation, curr.Parent.WorldRotation, Angle.FromDegrees(15));
                // Remove timer as necessary
                if (curr.WorldRotation == curr.Parent.WorldRotation)
                {
                    mSlerpTimer.Tick -= OnSlerpTick;
                    mSlerpTimer.Stop();
                    mIsSlerping = false;
                }
            }
            else
            {
                mSlerpTimer.Tick -= OnSlerpTick;
                mSlerpTimer.Stop();
                mIsSlerping = false;
            }
        }

        /// <summary>
        /// The holder counts as ready only with exactly two children, taken as the model first and
        /// the details object second.
        /// </summary>
        private bool CheckForExistingModels()
        {
            var minifigHolder = mDetailsRoomContents.GetChildByName("MinifigNode", false);
            if (minifigHolder.ChildrenCount != 2)
            {
                return false;
            }

            mCurrentModel = minifigHolder.Children.ElementAt(0);
            mCurrentModelDetails = minifigHolder.Children.ElementAt(1);
            return true;
        }

        /// <summary>
        /// Replaces the top camera with the details object's "details_cam" child. It returns false
        /// when that child is missing or the details object is null or disposed; only the latter
        /// case logs a warning.
        /// </summary>
        private bool TryActivateDetailsCam()
        {
            if (mCurrentModelDetails != null && !mCurrentModelDetails.IsDisposed())
            {
                var detailsCam = mCurrentModelDetails.GetChildByName("details_cam", false);
                if (detailsCam != null)
                {
                    CameraDirector.PopCamera();
                    CameraDirector.PushCamera(detailsCam.GetComponent<CameraComponent>());
                    return true;
                }

                return false;
            }
            LogUtils.Warning(string.Format("Unable to activate Details Camera. Details Room -> {0} || Disposed -> {1}.", mCurrentModelDetails, mCurrentModelDetails?.IsDisposed()));
            return false;
        }

        #region Ivars
        /// <summary>
        /// Visual flags recomputed by RefreshData and read by UpdateMenu, HighlightButtons and the
        /// panel handlers.
        /// </summary>
        BitMask<VisualState> mVisualState;
        /// <summary>
        /// Set when a touch begins on the model; cleared on release.
        /// </summary>
        bool mIsMFTapped;
        /// <summary>
        /// Set once a drag has rotated the model since the touch began.
        /// </summary>
        bool mIsMFMoving;
        /// <summary>
        /// A non-looping clip is playing.
        /// </summary>
        bool mIsAnimActive;
        /// <summary>
        /// The return-to-rest timer is running.
        /// </summary>
        bool mIsSlerping;

        List<SwfButtonSimple> mButtonList;
        List<SidePanelControllerBase<PanelType>> mSidePanels;
        List<MinifigAbilityItem> mAbilityData;
        List<GearPipController> mGearControllers;
        /// <summary>
        /// Pending ability activation timers, each removed once it fires.
        /// </summary>
        List<TimerWrapper> mAbilityActivationDelays = new List<TimerWrapper>();

        /// <summary>
        /// Room created by ResetRoom; its MinifigNode holds the model and details object.
        /// </summary>
        GameObject mDetailsRoomContents;
        GameObject mBackgroundProps;
        GameObject mVfx;

        Timer mSlerpTimer;

        /// <summary>
        /// Pending model load; cancelled when a new load starts and on teardown.
        /// </summary>
        AsyncGameObjectLoader mMinifigLoader;
        GameObject mCurrentModel;
        GameObject mCurrentModelDetails;
        /// <summary>
        /// The SWF view itself, used as the ability module.
        /// </summary>
        SwfMinifigDetailsMenuView mAbilityModule;
        GearModule mGearModule;

        BottomLeftModule mBottomLeftModule;
        BottomRightModule mBottomRightModule;
        #endregion
    }

}
