/*
 * Tutorial step actions that override TutorialAction's Create, OnUpdate and Destroy. Each applies
 * a UI, camera, store, analytics or profile change and calls EndAction to let the step move on.
 * The emphasis actions lift a button, HUD element or reward entry above other UI through the
 * LegoSWFComponent topmost render list. Some also start a shine animation and optionally place
 * call-to-action text and an attention VFX, and their Destroy reverses those changes using what
 * Create stored in fields. A few actions defer their work to an event (turn start, ability bar
 * animate-in) or to a background request before ending. Most of the others make one change, end at
 * once and leave Destroy empty.
 */
using System;
using SwfInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Sequences;
using static Ixtarex.Engine.InputManager;
using Ixtarex.Util;
using System.Linq;
using UserInterface;
using UserInterface.Controls.CS;
using Common;
using System.Threading.Tasks;


namespace Game
{
	#region Highlight Actions

    /// <summary>
    /// Highlights the button found by ElementUniqueId, or its parent container, by lifting it into
    /// the topmost render list and running a shine. Each completed shine plays the CTA animation
    /// and, if enabled, the attention VFX. When this is the tutorial's first step during the action
    /// phase and a turn exists, the highlight waits for that turn's TurnBegin.
    /// </summary>
    [Component("Tutorial/Action/EmphasiseElementTutorialAction", promote:false)]
    public class EmphasiseElementTutorialAction : TutorialAction
    {
		/// <summary>
		/// Set only when the button is found. OnShineComplete, SpawnVFX and Destroy treat it as the
		/// marker that the highlight was applied.
		/// </summary>
		private SwfButtonSimple targetButton = null;

        /// <summary>
        /// Enables the repeat-shine timer in OnUpdate. It is set in ApplyEmphesis and cleared in
        /// Destroy.
        /// </summary>
        private bool glint = false;


		/// <summary>
		/// Adds up DeltaTime.Milliseconds each frame until it reaches GlintRepeatTime, then resets
		/// to zero.
		/// </summary>
		private float mGlintTimer = 0.0f;

        /// <summary>
        /// Stored only when the highlighted element sat inside a list cached as a bitmap, so
        /// Destroy can turn caching back on for that list.
        /// </summary>
        private CSScrollableList parentList;

		#region InspectorExposedFields
		[Inspector("General", "Find the target element of this tutorial action based on its uniqueId.")]
		public string ElementUniqueId{ get; set; }

		[Inspector("General", "Should we also highlight the container of the target object? Used when you want to emphasise something like a shop item icon but you don't want to include the price and buy button by clicking it")]
		public bool IncludeContainerObj { get; set; }

        /// <summary>
        /// Compared against mGlintTimer, which grows by DeltaTime.Milliseconds per frame, so this
        /// value is in those units. Zero or less turns off the repeat.
        /// </summary>
        [Inspector("General", "How long should in seconds should it wait before re-triggering the shine animation.")]
        public float GlintRepeatTime { get; set; } = 0.0f;

		[Inspector("General", "Should CTA animation and attention vfx be played")]
		public bool PlayAttentionEffect { get; set; } = false;

		[Inspector("General", "Which cta type should we be used (Tap or Notch)")]
		public Components.UI.TutorialUIController.CTATextType CTAButtonTextType{ get; set; }

		[Inspector("General", "Attention VFX that will play without blocking (if play attention effect is true)")]
		[FileName("Template", "*.tx")]
		public string AttentionVFXTemplate { get; set; } = "Templates/VFX/ui/vfx_gatcha_charactershard_glow01_common.tx";

		/// <summary>
		/// Created lazily on the first completed shine and reused for later ones until Destroy.
		/// </summary>
		private CSBdaeDisplay vfx = null;
        #endregion

        #region Internal
        /// <summary>
        /// True when Create deferred the highlight to TurnBegin. It tells ApplyEmphesis to
        /// unsubscribe and end the action itself.
        /// </summary>
        private bool IsDelayed = false;
		#endregion

		protected override void Create()
        {
			// Deferral applies only to the first step of the tutorial while the action phase is
			// the current game state.
			if ((GameStateManager.Instance.CurrentGameState as GSActionPhase) != null && Tutorial.Steps.IndexOf(Step) == 0)
            {
				ActionPhaseTurn currentTurn = ActionPhaseManager.Instance.CurrentTurn;
				if(currentTurn != null)
				{
					IsDelayed = true;
					// ApplyEmphesis has the EventHandler shape, so the same method serves as this
					// handler and as the direct call with nulls below.
					currentTurn.TurnBegin += ApplyEmphesis;
				}
			}
			else
			{
				// Immediate path: the highlight is applied and the action ends in this call,
				// because ApplyEmphesis does not end it while IsDelayed is false.
				ApplyEmphesis(null, null);
				EndAction ();
			}
		}

		private void ApplyEmphesis(object sender, EventArgs e)
		{
			var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

            var button = UserInterface.UIUtils.GetButtonByUniqueId(ElementUniqueId);

            // If the button or the SWF component is missing, nothing is highlighted, but a delayed
            // action still unsubscribes and ends below.
            if (button != null && legoSwfComponent != null)
			{
				//Reset timers
				mGlintTimer = 0.0f;

				//Always glint
                glint = true;
				targetButton = button;

				//Get Position (this is done before the element is shuffled around to avoid clipping issues with containers)
				var targetPosition = targetButton.LocalToGlobal(Vector2.Zero);

				//Play our glint animation
				targetButton.PlayShineAnimation(180, true);

				// OnShineComplete runs after every completed shine, including those retriggered
				// from OnUpdate, so the CTA animation repeats with the shine.
				targetButton.OnShineComplete += this.OnShineComplete;

				// IncludeContainerObj lifts the button's parent instead, so the whole container is
				// drawn on top. Destroy makes the same choice again from targetButton.Parent.
				DisplayObjectContainer elementToHighlight = IncludeContainerObj ? button.Parent : button;

				//Try to find our parent list
				CSScrollableList otherList = elementToHighlight.GetParentOfType<CSScrollableList>();

				//If the list is cahced as bitmap we need to uncache and recache it
				if (otherList != null && otherList.GetCacheAsBitmap())
				{
					// Caching is switched off while the element is lifted out, and Destroy
					// switches it back on for this same list.
					parentList = otherList;
					parentList.SetCacheAsBitMap(false);
				}
				//Move our target element to the top most render list
				legoSwfComponent.AddToTopmostRenderList(elementToHighlight);

				// The dialogue bubble is added to the same topmost list after the element.
				if (Components.UI.TutorialUIController.Instance?.DialogueBubble != null)
				{
				   legoSwfComponent.AddToTopmostRenderList(Components.UI.TutorialUIController.Instance.DialogueBubble);
				}

				//Add in the call to action or attention indicator effect
				if (PlayAttentionEffect && CTAButtonTextType != Components.UI.TutorialUIController.CTATextType.None)
				{
					// Dividing the global position by the UI root scale gives root-space
					// coordinates. Example: global (400, 300) at scale 2 gives (200, 150), and a
					// button 80 wide and 60 high puts the CTA text at (240, 130): centred
					// horizontally and a third of the height above the origin.
					Vector2 globalButtonPosition = new Vector2(targetPosition.X / Components.UI.UIRootNode.Instance.ScaleX, targetPosition.Y / Components.UI.UIRootNode.Instance.ScaleY);
					Components.UI.TutorialUIController.Instance.AddCallToActionText(globalButtonPosition.X + targetButton.Width / 2, globalButtonPosition.Y - targetButton.Height / 3, CTAButtonTextType);
				}
			}

			if(IsDelayed)
			{
				// Removing the handler keeps later turns from applying the highlight again before
				// the action ends.
				ActionPhaseManager.Instance.CurrentTurn.TurnBegin -= ApplyEmphesis;
				EndAction();
			}
		}

		/// <summary>
		/// The targetButton check makes a shine that completes after Destroy do nothing.
		/// </summary>
		private void OnShineComplete()
		{
			if(targetButton != null)
			{
				Components.UI.TutorialUIController.Instance.PlayCTAAnimation();
				
				if (PlayAttentionEffect)
				{
					SpawnVFX();
				}
			}
		}

		/// <summary>
		/// Builds the VFX once, places it on the Tutorial layer and lifts it above the highlighted
		/// element. Every call then restarts it at the button's centre, recomputed from the
		/// button's current global position.
		/// </summary>
		private void SpawnVFX()
		{
			if (vfx == null)
			{
				var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

				vfx = new CSBdaeDisplay(AttentionVFXTemplate) { UniformScale = 1000 };
				vfx.MouseEnabled = false;
				vfx.MouseChildren = false;

				// With looping off, each Start plays the effect once, so repeats come only from
				// later shine completions.
				vfx.Loop = false;

				Components.UI.UIRootNode.Instance.AddToLayer(UILayer.Tutorial, vfx);

				// Render it above the tutorial emphise object so we can see it.
				legoSwfComponent.AddToTopmostRenderList(vfx);
			}

			if (vfx != null && !vfx.IsDisposed)
			{
				var targetPosition = targetButton.LocalToGlobal(Vector2.Zero);

				Vector2 globalButtonPosition = new Vector2(targetPosition.X / Components.UI.UIRootNode.Instance.ScaleX, targetPosition.Y / Components.UI.UIRootNode.Instance.ScaleY);

				vfx.Start();
				// Centre of the button in root space: half the width right and half the height
				// down from its scaled origin.
				vfx.X = globalButtonPosition.X + targetButton.Width / 2;
				vfx.Y = globalButtonPosition.Y + targetButton.Height / 2;
			}
		}

		/// <summary>
		/// Each undo step is guarded by the field that ApplyEmphesis or SpawnVFX set, so when the
		/// button was never found only the CTA text removal runs.
		/// </summary>
		public override void Destroy()
		{
			var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

			if(parentList != null)
			{
				parentList.SetCacheAsBitMap(true);
			}

			// IncludeContainerObj must hold the same value as when the highlight was applied,
			// because the element to remove is chosen again here.
			if(targetButton != null)
			{
				targetButton.OnShineComplete -= this.OnShineComplete;
				targetButton.DestroyShine();

				//Restore our highlighted element
				legoSwfComponent.RemoveFromTopmostRenderList(IncludeContainerObj ? targetButton.Parent : targetButton);
			}

			//Remove any call to action or attention pulse animation
			Components.UI.TutorialUIController.Instance?.RemoveCTAText();

			if (vfx != null)
			{
				legoSwfComponent.RemoveFromTopmostRenderList(vfx);
				Components.UI.UIRootNode.Instance?.RemoveFromLayer(UILayer.Tutorial, vfx);
			}

			// Clearing these fields stops OnUpdate's glint timer and makes any later
			// OnShineComplete do nothing.
			targetButton = null;
            vfx = null;
			glint = false;
		}

		public override void OnUpdate()
		{
			// Example: GlintRepeatTime 2000 with 16 added per frame retriggers the shine on the
			// 125th frame and starts counting from zero again.
			if (glint && GlintRepeatTime > 0.0f)
			{
				mGlintTimer += World.DeltaTime.Milliseconds;
				if (mGlintTimer >= GlintRepeatTime)
				{
					targetButton.RetriggerShine();
					mGlintTimer = 0.0f;
				}
			}
		}
	}
    /// <summary>
    /// Highlights one ability button of the action-phase combat HUD, chosen by AbilityIndex. If the
    /// button cannot be found yet, it keeps waiting for the HUD's abilities animate-in to complete
    /// and retries each time.
    /// </summary>
    public class EmphasiseAbilityButtonTutorialAction : TutorialAction
    {
        private const string kAbilityButtonUniqueIdBase = "Hud/SwfAPCombatHudView/AbilitiesBar/Abilities/AbilityBtn";
        private SwfButtonSimple targetButton = null;
        private bool glint = false;
        private float mGlintTimer = 0.0f;

        /// <summary>
        /// Size of the button's mc_hitzone child and its root-space position, both captured before
        /// the button is lifted. The CTA text and the VFX are placed from these cached values.
        /// </summary>
        private Vector2 cachedButtonSize;
        private Vector2 CTAPosition;

		#region InspectorExposedFields

		[Inspector("Info", "Get Ability Index")]
        public int AbilityIndex { get; set; }

        [Inspector("Info", "How long to wait before re-triggering the shine animation")]
        public float GlintRepeatTime { get; set; } = 0.0f;

        [Inspector("Info", "Should we play the CTA and attention VFX?")]
        public bool PlayAttentionEffect { get; set; } = false;

        [Inspector("Info", "Attention VFX")]
        [FileName("Template", "*.tx")]
        public string AttentionVFXTemplate { get; set; } = "Templates/VFX/ui/vfx_gatcha_charactershard_glow01_common.tx";

        [Inspector("Info", "Tap or notch highlight?")]
        public Components.UI.TutorialUIController.CTATextType CTAButtonTextType { get; set; }
		#endregion

		/// <summary>
		/// Appends AbilityIndex to the base path, so index 2 gives the base followed by 2.
		/// </summary>
		private string AbilityButtonId
        {
            get { return string.Format("{0}{1}", kAbilityButtonUniqueIdBase, AbilityIndex); }
        }

        private CSBdaeDisplay vfx = null;
        #region ActionMethods
        /// <summary>
        /// Subscribes first and then tries at once. If the button already exists,
        /// AnimateInAbilitiesComplete removes the subscription just made; otherwise it stays
        /// subscribed and retries when the abilities finish animating in.
        /// </summary>
        protected override void Create()
        {
            if (GameStateManager.Instance.CurrentGameState as GSActionPhase != null)
            {
                if(ActionPhaseManager.Instance.CurrentTurn != null)
                {
                    ActionPhaseManager.Instance.CurrentTurn.mCombatHudController.OnAnimateInAbilitiesComplete += AnimateInAbilitiesComplete;
                }
            }

            AnimateInAbilitiesComplete();
        }

        private void AnimateInAbilitiesComplete()
        {
            var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

            var button = UserInterface.UIUtils.GetButtonByUniqueId(AbilityButtonId);

            if (button != null && legoSwfComponent != null)
            {
                // Unsubscribing on success stops later animate-ins from applying the highlight
                // again.
                ActionPhaseManager.Instance.CurrentTurn.mCombatHudController.OnAnimateInAbilitiesComplete -= AnimateInAbilitiesComplete;

                glint = true;
                mGlintTimer = 0;
                targetButton = button;

                // The size comes from the mc_hitzone child rather than from the button itself.
                var visual = targetButton.GetChildByName("mc_hitzone");

                //Get Position (this is done before the element is shuffled around to avoid clipping issues with containers)
                var targetPosition = targetButton.LocalToGlobal(Vector2.Zero);

                cachedButtonSize = new Vector2(visual.Width, visual.Height);
                CTAPosition = new Vector2(targetPosition.X / Components.UI.UIRootNode.Instance.ScaleX, targetPosition.Y / Components.UI.UIRootNode.Instance.ScaleY);

                

                //Play our glint animation
                targetButton.PlayShineAnimation(180, true);

                targetButton.OnShineComplete += this.OnShineComplete;
                legoSwfComponent.AddToTopmostRenderList(button);


                if (Components.UI.TutorialUIController.Instance?.DialogueBubble != null)
                {
                    legoSwfComponent.AddToTopmostRenderList(Components.UI.TutorialUIController.Instance?.DialogueBubble);
                }

                //Add in the call to action or attention indicator effect
                if (PlayAttentionEffect && CTAButtonTextType != Components.UI.TutorialUIController.CTATextType.None)
                {
                    // Same placement rule as the generic emphasis: centred horizontally and a
                    // third of the cached height above the cached position.
                    Components.UI.TutorialUIController.Instance.AddCallToActionText(CTAPosition.X + cachedButtonSize.X / 2, CTAPosition.Y - cachedButtonSize.Y / 3, CTAButtonTextType);
                }

                // The action ends only on success. A failed lookup logs and leaves the action
                // running until a later animate-in finds the button.
                EndAction();
            }
            else
            {
                Common.LogUtils.Error(string.Format("Failed to find ability button at index {0}", AbilityIndex));
            }
        }



        private void SpawnVFX()
        {
            if (vfx == null)
            {
                var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

                // Unlike the generic emphasis, the position is set once at creation from the
                // cached values and is not updated on later starts.
                vfx = new CSBdaeDisplay(AttentionVFXTemplate);
                vfx.X = CTAPosition.X + cachedButtonSize.X / 2;
                vfx.Y = CTAPosition.Y + cachedButtonSize.Y / 2;
                vfx.UniformScale = 1000;
                vfx.MouseEnabled = false;
                vfx.MouseChildren = false;
                vfx.Loop = false;

                Components.UI.UIRootNode.Instance.AddToLayer(UILayer.Tutorial, vfx);
                legoSwfComponent.AddToTopmostRenderList(vfx);
            }
            // Each completed shine restarts this same effect.
            vfx?.Start();
        }

        private void OnShineComplete()
        {
            if (targetButton != null)
            {
                Components.UI.TutorialUIController.Instance.PlayCTAAnimation();

                if (PlayAttentionEffect)
                {
                    SpawnVFX();
                }
            }
        }

        public override void Destroy()
        {
            var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

            if (targetButton != null)
            {
                targetButton.OnShineComplete -= this.OnShineComplete;
                targetButton.DestroyShine();
                // Only the button itself was lifted by this action, so only the button is removed
                // here.
                legoSwfComponent.RemoveFromTopmostRenderList(targetButton);
            }

            //Remove any call to action or attention pulse animation
            Components.UI.TutorialUIController.Instance?.RemoveCTAText();

            if (vfx != null)
            {
                legoSwfComponent.RemoveFromTopmostRenderList(vfx);
                Components.UI.UIRootNode.Instance?.RemoveFromLayer(UILayer.Tutorial, vfx);
            }

            vfx = null;
            targetButton = null;
            glint = false;
        }

        public override void OnUpdate()
        {
            // Same repeat-shine timer as the generic emphasis, counted in DeltaTime.Milliseconds.
            if (glint && GlintRepeatTime > 0.0f)
            {
                mGlintTimer += World.DeltaTime.Milliseconds;
                if (mGlintTimer >= GlintRepeatTime)
                {
                    targetButton.RetriggerShine();
                    mGlintTimer = 0.0f;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Makes the stat bar of the action-phase player minifig whose StoreId equals MinifigId render
    /// on top until Destroy. Outside the action phase, or with a blank id, it changes nothing and
    /// ends.
    /// </summary>
    [Component("Tutorial/Action/EmphasiseMinifigStatBar", promote: false)]
    public class EmphasiseMinifigStatBar : TutorialAction
    {
        private Components.UI.APCharacterStatsHudController StatBar = null;

        #region InspectorExposedFields
        [Inspector("MinifigStatBar", "Minifig Store Id to emphasise")]
        public string MinifigId { get; set;  }
        #endregion

        #region ActionMethods
        protected override void Create()
        {
            //If we're in the action phase, grab the minifig by id
            if (GameStateManager.Instance.CurrentGameState as GSActionPhase != null)
            {
                if (string.IsNullOrWhiteSpace(MinifigId) == false)
                {
                    //Grab our stat bar
                    MinifigAPController matchingMinifig = ActionPhaseManager.Instance.PlayerControllers.Where(c => c.StoreId == MinifigId).FirstOrDefault();
                    // FirstOrDefault takes the first controller with that StoreId, so any later
                    // duplicates are ignored. The match is cast to MinifigAPControllerFrontEnd to
                    // reach mStatsBar.
                    if (matchingMinifig != null)
                    {
                        StatBar = (matchingMinifig as MinifigAPControllerFrontEnd).mStatsBar;
                        if (StatBar != null)
                        {
                            StatBar.RenderTopMost = true;
                        }
                    }
                }
            }

            EndAction();
        }

        public override void Destroy()
        {
            // Only the bar recorded in Create is reset, so a Create that found nothing leaves
            // Destroy with no work.
            if (StatBar != null)
            {
                StatBar.RenderTopMost = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Turns on emphasis for one reward entry, but only when the rewards popup is the top popup.
    /// </summary>
    [Component("Tutorial/Action/EmphasiseRewardIndexAction", promote: false)]
    public class EmphasiseRewardIndexAction : TutorialAction
    {
        #region InspectorExposedFields
        [Inspector("RewardIndex", "Which absolute reward index should we emphasize. This is not relative to page.")]
        public int RewardIndex { get; set; } = 0;
        #endregion

        protected override void Create()
        {
            Components.UI.UIPopupManager manager = Components.UI.UIPopupManager.Instance;
            if (manager != null && manager.ActivePopupCount > 0)
            {
                if (manager.TopPopup is Components.UI.APRewardsPopupController)
                {
                    Components.UI.APRewardsPopupController rewardsController = manager.TopPopup as Components.UI.APRewardsPopupController;
                    rewardsController.SetElementEmphasis(RewardIndex, true);
                }
            }

            EndAction();
        }

        /// <summary>
        /// The top popup is looked up again rather than kept from Create, so the emphasis is
        /// cleared only if the rewards popup is still on top.
        /// </summary>
        public override void Destroy()
        {
            Components.UI.UIPopupManager manager = Components.UI.UIPopupManager.Instance;
            if (manager != null && manager.ActivePopupCount > 0)
            {
                if (manager.TopPopup is Components.UI.APRewardsPopupController)
                {
                    Components.UI.APRewardsPopupController rewardsController = manager.TopPopup as Components.UI.APRewardsPopupController;
                    rewardsController.SetElementEmphasis(RewardIndex, false);
                }
            }
        }
    }

    /// <summary>
    /// Lifts one element of the freemium bar, chosen by FreemiumBarElementType, into the topmost
    /// render list until Destroy.
    /// </summary>
    public class EmphasizeFreemiumBarElementTutorialAction : TutorialAction
    {
        private DisplayObject Object = null;

        #region InspectorExposedFields
        [Inspector("General", "FreemiumBarElementType")]
        public Components.UI.FreemiumBarElementType FreemiumBarElementType { get; set; }
        #endregion

        #region TutorialActionOverrideMethods
        protected override void Create()
        {
            Components.UI.FreemiumBarController controller = Components.UI.FreemiumBarController.Instance;
            Object = controller.GetUIElement(FreemiumBarElementType);
            // A missing element or SWF component skips the lift, but the action still ends.
            if (Object != null)
            {
                var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
                if (legoSwfComponent != null)
                {
                    //Render it above the tutorial emphasized object so we can see it
                    legoSwfComponent.AddToTopmostRenderList(Object);
                }
            }
            EndAction();
        }

        public override void Destroy()
        {
            var legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
            if (legoSwfComponent != null)
            {
                if (Object != null)
                {
                    legoSwfComponent.RemoveFromTopmostRenderList(Object);
                }
            }
        }
        #endregion
    }

	/// <summary>
	/// Ends as soon as it is created; Destroy has nothing to reverse.
	/// </summary>
	[Component("Tutorial/Action/ScreenDimmingTutorialAction", promote: false)]
	public class ScreenDimmingTutorialAction : TutorialAction
	{
		#region TutorialActionOverrideMethods
		protected override void Create()
		{
			EndAction();
		}

		public override void Destroy()
		{
		}
        #endregion
    }

	[Component("Tutorial/Action/TutorialRequestStoreItemsAction", promote: false)]
    public class TutorialRequestStoreItemsAction : TutorialAction
    {
        #region TutorialActionOverrideACtions
        protected override void Create()
        {
            // The store request runs on a thread-pool task so Create returns at once, and the
            // action stays active until that task finishes.
            Task.Run(async () =>
            {
                // Exceptions from the request are caught and logged, so the action ends whether
                // the request succeeds or fails.
                try
                {
                    GVSGetStoreConfigResponse res = await TorNetServerManager.Instance.SendGetStoreConfig(StoreType.Tutorial);
                }
                catch (Exception ex)
                {
                    Common.LogUtils.Error(string.Format("Tutorial store config request failed: {0}", ex.Message));
                }
                // EndAction is posted to the world's context, so it runs there rather than on the
                // task's thread.
                GameApplication.Instance.World.Context.Post(x =>
                {
                    EndAction();
                }, null);
            });
        }

        public override void Destroy()
        {
        }
        #endregion
    }

	[Component("Tutorial/Action/TutorialResetShopDataAction", promote: false)]
	public class TutorialResetShopDataAction : TutorialAction
	{
		#region TutorialActionOverrideActions
		protected override void Create()
		{
			// Clears only the Tutorial store's config, then ends at once.
			Components.StoreManagerComponent.Instance.ClearStoreConfig(StoreType.Tutorial);

			EndAction();
		}

		public override void Destroy()
		{
		}
        #endregion
    }

    [Component("Tutorial/Action/TutorialTrackingAction", promote: false)]
    public class TutorialTrackingAction : TutorialAction
    {
        #region InspectorExposedFields
        [Inspector("General", "Which action should we use to tracking in analytics?")]
        public TRACKING_TUTORIAL_ACTION TutorialAction { get; set; }

        [Inspector("General", "Which tutorial progress should we use to tracking in analytics?")]
        public TRACKING_TUTORIAL_PROGRESS TutorialProgress { get; set; }
        #endregion

        #region TutorialActionOverrideActions
        protected override void Create()
        {
            // Sends one tutorial analytics event built from the configured action and progress
            // values.
            TrackingEventHelper.CreateTutorialInteractionEvent(TutorialAction, TutorialProgress);
            EndAction();
        }

        public override void Destroy()
        {
        }
        #endregion
    }

	[Component("Tutorial/Action/TownSquareBuildStateAction", promote: false)]
    public class TownSquareBuildStateAction : TutorialAction
    {
        #region InpsectorExposedFields
        [Inspector("General", "Which building object type do we want to change files on?")]
        public TownSquareObjectType TargetBuilding { get; set; }

        [Inspector("General", "What state are we changing to?")]
        public BuildObjectAnimationComponent.BuildState BuildState { get; set; }

        #endregion
        #region TutorialActionOverrideActions
        protected override void Create()
        {
            // Acts only in the town square state. State is set before Setup, so Setup runs with
            // the new BuildState.
            if (GameStateManager.Instance.CurrentGameState as GSTownSquare != null)
            {
                BuildObjectAnimationComponent theBuilding = TownSquareBuildObjectManager.Instance.GetBuildObject(TargetBuilding);
                if (theBuilding != null)
                {
                    theBuilding.SetState(BuildState);
                    theBuilding.Setup();
                }
            }
            EndAction();
        }

        public override void Destroy()
        {
        }
        #endregion
    }

    [Component("Tutorial/Action/SetTownSquareProfileAction", promote: false)]
    public class SetTownSquareProfileAction : TutorialAction
    {
        #region InpsetorExposedFields
        [Inspector("General", "Which vis profile id are we changing to")]
        public TownSquareVisualProfileId NewId { get; set; }
        #endregion

        #region TutorialActionOverrideActions
        protected override void Create()
        {
            // Stored in the player's flagged events data; Destroy leaves it in place.
            PlayerProfile.Instance.FlaggedEventsData.SetTownSquareVisualProfile(NewId);
            EndAction();
        }

        public override void Destroy()
        {
        }
        #endregion
    }

    [Component("Tutorial/Action/EnableFreemiumBarPurchases", promote: false)]
    public class EnableFreemiumBarPurchasesTutorialAction : TutorialAction
    {
        #region TutorialActionOverrideAcitons
        protected override void Create()
        {
            // Only acts while the event is not yet complete. It is marked complete locally first,
            // then sent to the server without awaiting the result.
            if (!PlayerProfile.Instance.FlaggedEventsData.IsEventComplete(FlaggedEventsType.FreemiumBarPurchaseEnabled))
            {
                //We know we have a TorNet connection by this point so we can fire and forget this event.
                PlayerProfile.Instance.FlaggedEventsData.CompleteEvent(FlaggedEventsType.FreemiumBarPurchaseEnabled);
                TorNetServerManager.Instance.SendCompleteFlaggedEvent(FlaggedEventsType.FreemiumBarPurchaseEnabled).FireAndForgetTask();
                EndAction();
            }
        }

        public override void Destroy()
        {
        }
        #endregion
    }

    [Component("Tutorial/Action/CullQueuedPopupsAction", promote: false)]
    public class CullPopupsAction : TutorialAction
    {
        #region TutorialActionOverrideActions
        /// <summary>
        /// Pops popups from the top until none remains, then calls PopAll and resets the SWF
        /// component's input.
        /// </summary>
        protected override void Create()
        {
            Components.UI.UIPopupManager manager = Components.UI.UIPopupManager.Instance;
            if (manager != null)
            {
                // Each pass relies on PopIfTopmost(true) removing the current top popup.
                while (manager.TopPopup != null)
                {
                    (manager.TopPopup as Components.UI.PopupController)?.PopIfTopmost(true);
                }

                manager.PopAll();

                LegoSWFComponent legoSwfComponent = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
                if (legoSwfComponent != null)
                {
                    legoSwfComponent.Input.Reset();
                }
            }

            EndAction();
        }

        public override void Destroy()
        {
        }
        #endregion
    }

    [Component("Tutorial/Action/SetNotificationVisibility", promote: false)]
    public class SetNotificationVisibilityTutorialAction : TutorialAction
    {
        #region InspectorExposedFields
        [Inspector("General", "True = the notifier hud view will be hidden")]
        public bool ShouldHide { get; set; }
        #endregion

        #region TutorialActionOverrideActions
        protected override void Create()
        {
            // Destroy does not clear this override, so it stays in effect after this action.
            TutorialManager.Instance.SetNotificationVisibilityOverride(ShouldHide);
            EndAction();
        }

        public override void Destroy()
        {
        }
        #endregion
    }

    /// <summary>
    /// Opens the assemble popup for MinifigStoreId when no popup is active and the player owns at
    /// least the minifig's starting shard count.
    /// </summary>
    public class ForceAssemblePopupIfNeeded : TutorialAction
    {
        #region InpsectorExposedFields
        [Inspector("General", "StoreId of the Minifig to assemble")]
        public string MinifigStoreId { get; set; }
        #endregion

        #region TutorialActionOverrideActions
        protected override void Create()
        {
            Components.UI.UIPopupManager manager = Components.UI.UIPopupManager.Instance;
            //We are a new player, so it is very unlikely that there will be any popups active. If there are and
            //we've ran into a race condition, just clean up normally.
            if (manager != null && manager.ActivePopupCount == 0)
            {
                // Example: with 10 starting shards, owning 10 opens the popup and owning 9 does
                // not.
                if (PlayerProfile.Instance.InventoryData.ItemCount(MinifigStoreId) >= GameDatabase.Instance.GetMinifigStartingShards(MinifigStoreId))
                {
                    Components.UI.AssemblePopupController newAssembler = new Components.UI.AssemblePopupController();
                    
                    newAssembler.PrimeMFState(MinifigStoreId);
                    // The popup is created fresh and primed with the minifig before it is pushed,
                    // with GSTownSquare as the state type.
                    newAssembler.PushToState(null, typeof(GSTownSquare));
                }
            }

            EndAction();
        }

        public override void Destroy()
        {
        }
        #endregion
    }

    /// <summary>
    /// Turns the lobby camera toward TargetBuilding's label anchor, offset sideways by the chosen
    /// alignment, over Duration.
    /// </summary>
    [Component("Tutorial/Action/LookAtBuildingAction", promote: false)]
    public class LookAtBuildingAction : TutorialAction
    {
        public enum LookAtAlignment
        {
            Left,
            /// <summary>
            /// Center has no case in Create, so it keeps a zero offset.
            /// </summary>
            Center,
            Right,
            Custom,
        }
        #region InpsectorExposedFields
        [Inspector("General", "Target Building")]
        public TownSquareObjectType TargetBuilding { get; set; }

        [Inspector("General", "Alignment")]
        public LookAtAlignment Alignment { get; set; } = LookAtAlignment.Left;

        [Inspector("General", "Degrees On The Screen To Offset From The Center. ONLY VALID IF CUSTOM IS SELECTED FOR ALIGNMENT")]
        [EnabledIf("CustomAlignment")]
        public float CustomAlignmentOffsetDegrees { get; set; } = 0.0f;

        [Inspector("General", "Duration")]
        public float Duration { get; set; } = 2.0f;

        [Inspector("General", "Wait For Move To Complete (deprecated, now always false)")]
        public bool WaitForCompletion { get; set; } = false;
        #endregion

        #region Internal
        /// <summary>
        /// Named by the EnabledIf attribute on CustomAlignmentOffsetDegrees, so that field is
        /// enabled only while Alignment is Custom.
        /// </summary>
        private bool CustomAlignment { get { return Alignment == LookAtAlignment.Custom; } }

        #endregion
        private float mTime = 0.0f;
        private bool HasStarted = false;
        /// <summary>
        /// Created only when WaitForCompletion is true, and disposed once Duration has elapsed in
        /// OnUpdate.
        /// </summary>
        private InputHook Hook = null;

        #region TutorialActionOverrideActions
        protected override void Create()
        {
            GameObject anchorParent = Components.TownSquareController.Instance.GameObject.GetChildByName("BuildingLabelAnchors", false);
            // The anchor must be a child of BuildingLabelAnchors named exactly as the
            // TargetBuilding enum value.
            GameObject anchor = anchorParent.GetChildByName(TargetBuilding.ToString(), false);

            // The direction from the camera to the anchor, with world up, gives the base look
            // rotation.
            Vector3 translation = anchor.WorldPosition - World.MainCamera.GameObject.WorldPosition;
            Vector3 direction = translation.GetNormalized();
            Quaternion rotation = Quaternion.LookRotation(direction, Vector3.Up);

            float horizontalDegrees = 0.0f;
            switch (Alignment)
            {
                case LookAtAlignment.Left:
                    // Example: Left adds -20 to the Y Euler angle of the look rotation, Right adds
                    // 20, and Custom adds CustomAlignmentOffsetDegrees.
                    horizontalDegrees = -20.0f;
                    break;
                case LookAtAlignment.Right:
                    horizontalDegrees = 20.0f;
                    break;
                case LookAtAlignment.Custom:
                    horizontalDegrees = CustomAlignmentOffsetDegrees;
                    break;
            }

            Vector3 horizontalOffset = new Vector3(0.0f, horizontalDegrees, 0.0f);

            // The controller is taken from the camera's parent. If it is missing, the rotation is
            // skipped but the action still proceeds.
            World.MainCamera.GameObject.Parent.GetComponent<LobbyCameraController>()?.StartAutoRotateCamera((rotation.ToEulerDeg() + horizontalOffset) * Vector3.Up, Duration, true);

            mTime = 0;

            // HasStarted copies WaitForCompletion: false ends the action now, while true keeps it
            // alive for OnUpdate.
            HasStarted = WaitForCompletion;
            if (WaitForCompletion == false)
            {
                EndAction();
            }
            else
            {
                // The hook's handler returns true for every event, and the hook is kept until
                // OnUpdate disposes it.
                Hook = new InputHook((e) => { return true; }, 60, World);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (HasStarted && WaitForCompletion)
            {
                // Example: with Duration 2.0 and DeltaTime.Seconds of 0.5 per frame, mTime reaches
                // 2.0 on the fourth frame, and then the hook is disposed and the action ends.
                mTime += World.DeltaTime.Seconds;
                if (mTime >= Duration)
                {
                    Hook?.Dispose();
                    Hook = null;
                    EndAction();
                }
            }
        }

        public override void Destroy()
        {
        }
        #endregion
    }
	#endregion
}
