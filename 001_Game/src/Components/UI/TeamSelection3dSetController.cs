/*
 * Drives the HUD bar that floats above the world object for the set slot of team selection. Setup
 * spawns an aura effect on the target, adds the bar to the HUD layer and starts empty through
 * Clear. SetData and Clear change mData and then call UpdateState, which picks the state-locked,
 * empty or unlocked frame, switches the aura and in-bar effects, and reapplies the collapsed
 * description state. Each frame of the description tween repositions the bar through
 * UpdateUIPosition. Taps become OnTapped or OnClearRequested. Setup must run before SetData, Clear
 * or UpdateState, because these dereference View and mWorldVFX.
 */
using System;
using UserInterface;
using SwfInterface;
using SwfInterface.TeamSelection;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Components.UI.Data;
using Game.Utils;
using UserInterface.Controls.CS;

namespace Game.Components.UI
{
	class TeamSelection3dSetController : TeamSelection3dControllerBase
	{
        /// <summary>
        /// Raised by OnTouch for any tap that is not on the clear button, and only while the slot
        /// is not locked.
        /// </summary>
        public event Action OnTapped;
        public event Action OnClearRequested;

        // Animation constants
        const int kAnimationDurationMS = 200;

        // Threat Meter IDs
		const string kFrameEmpty = "empty";
		const string kFrameLocked = "locked";
		const string kFrameStateLocked = "stateLocked";
		const string kFrameUnlocked = "unlocked";

        // VFX Constants
        const string kGlowTemplate = "Templates/VFX/ui/vfx_loadout_set_aura_locked.tx";
        /// <summary>
        /// Plays inside the bar's VFX holder through mUIVFX, while kGlowTemplate is the aura
        /// spawned on the world target.
        /// </summary>
        const string kUIGlowTemplate = "Templates/VFX/ui/vfx_loadout_set_aura_active.tx";
        const string kSelectPoofTemplate = "Templates/VFX/ui/vfx_loadout_ally_mf_select.tx";

        // Data
        SetUIData mData;

        // UI State
        bool mCollapsed = false;
        /// <summary>
        /// Kept so that AnimateDescriptionState can kill a running description tween before it
        /// starts the next one.
        /// </summary>
        TweenLite mAnimationTween;

        /// <summary>
        /// Created once and reused for every info tap, and Cleanup pops it.
        /// </summary>
        SetInfoPopupController mSetInfoPopup = new SetInfoPopupController();
 
        /// <summary>
        /// Collapsed squashes the description to 1% height and makes it fully transparent. Both
        /// argument objects are shared by every description tween, so the OnUpdate hook set in the
        /// constructor applies to all of them.
        /// </summary>
        UserInterface.TweenLiteArgs mCollapsedArgs = new UserInterface.TweenLiteArgs()
        {
			ScaleY = 0.01f,
            Alpha = 0.0f
        };

        UserInterface.TweenLiteArgs mExpandedArgs = new UserInterface.TweenLiteArgs()
        {
			ScaleY = 1.0f,
            Alpha = 1
        };

        /// <summary>
        /// Created once with the controller. UpdateState adds it to View.VFX only while it has no
        /// parent, so repeated updates do not add it twice.
        /// </summary>
        CSBdaeDisplay mUIVFX = new CSBdaeDisplay(kUIGlowTemplate);

        // Gameobject VFX
        GameObject mWorldVFX;
        GameObject mSelectVFX;

		/// <summary>
		/// Empty when no set is chosen, and the item list checks this with IsNullOrEmpty to choose
		/// which arrow to show.
		/// </summary>
		public string SelectedSetId => mData?.StoreId ?? string.Empty;

        // Accessor
        public SetSelectionBar View { get; private set; }

		// ------------------------------------------------------------
        // Setup
        // ------------------------------------------------------------
        public TeamSelection3dSetController()
        {
            // The description's scale changes View.Bounds.Height, and UpdateUIPosition uses that
            // height, so each tween step re-anchors the bar above its target.
            mCollapsedArgs.OnUpdate = OnTweenUpdating;
            mExpandedArgs.OnUpdate = OnTweenUpdating;
        }

        public override string GetTitle() => Localization.ENTRY.SET;
        public override string GetUnavailableText() => Localization.ENTRY.TEAM_SELECTION_NO_SET;

        public void Setup(GameObject target)
        {
            // Calling Setup again first removes the previous bar and pops the popup.
            Cleanup();

            // Initial State
            Target = target;
            mWorldVFX = SpawnEmptyVFX(Target, kGlowTemplate);

            // Move Clip
            View = new SetSelectionBar();
            UIRootNode.Instance.AddToLayer(UILayer.Hud, View);

            // Events
            View.TouchTap += OnTouch;

            // Set Lock Panel
            Clear();
        }

        public override void Destroy()
        {
            // Nulling Target makes UpdateUIPosition return early, and View itself is released only
            // by Cleanup.
            Target = null;
            UIRootNode.Instance?.RemoveFromLayer(UILayer.Hud, View);
        }

        public override void SetData(CollectionUIData item, bool isFromSaved)
        {
            // Data that is not SetUIData becomes null, so the bar shows the empty frame.
            mData = item as SetUIData;
            UpdateState();
            // The select effect plays only for a fresh pick and not when a saved choice is
            // restored.
            if (!isFromSaved) { TriggerSelectVfx(); }
        }

        public override void Clear()
        {
            mData = null;
            // Later data therefore shows with its description collapsed until
            // TrySetCollapsedState(false) is called.
            mCollapsed = true;
            UpdateState();
        }

        public override void UpdateUIPosition()
        {
            if (View == null || Target == null) { return; }

            // Move to the target
            Vector2 uiPos = GetPosition() / new Vector2(UIRootNode.Instance.ScaleX, UIRootNode.Instance.ScaleY);
            View.X = uiPos.X - View.Width / 2;
            View.Y = uiPos.Y - View.Bounds.Height;
        }

        /// <summary>
        /// The flag is stored even when no description is visible, so the next UpdateState applies
        /// it. The method returns true only while the unlocked frame is shown.
        /// </summary>
        public bool TrySetCollapsedState(bool collapsed, int durationMS)
        {
            mCollapsed = collapsed;

            // Tween description
            if (View.CurrentLabel == kFrameUnlocked)
            {
                AnimateDescriptionState(mCollapsed, durationMS);
            }

            // Weird bind for the caller
            return View.CurrentLabel == kFrameUnlocked;
        }

        // ------------------------------------------------------------
        // API
        // ------------------------------------------------------------
        internal override void TriggerSelectVfx()
        {
            mSelectVFX = SpawnSinglePlayVFX(mSelectVFX, Target, kSelectPoofTemplate);
        }

        public void Cleanup()
        {
            // The popup is popped even when there is no View.
            mSetInfoPopup?.QueuePop(true);
            if (View != null)
            {
                Destroy();

                // Remove from display and MovieClip
                View = null;
            }
        }

        // ------------------------------------------------------------
        // Internal
        // ------------------------------------------------------------
        internal override void UpdateState()
        {
            // Alpha
            View.Alpha = 1;

            // Locked wins over data, so a slot with a set assigned still shows the locked panel.
            if (Locked)
            {
                View.GotoAndStop(kFrameStateLocked);
				SetStateLockedPanel(View.StateLocked);

                // Hide VFX
                View.VFX.Visible = false;

                // Hide Aura VFX
                mWorldVFX.Enabled = false;
            }
            else if (mData == null)
            {
                View.GotoAndStop(kFrameEmpty);

                // Fade out when not selected
                View.Alpha = Selected ? 1 : 0.5f;

                // Hide VFX
                View.VFX.Visible = false;

                // Show Aura VFX
                mWorldVFX.Enabled = true;
            }
            else
            {
                // Every occurrence of "medium" is replaced, so "icon_medium_a" becomes
                // "icon_large_a".
                string largeID = mData.ImageId.Replace("medium", "large");

                // Show Data
                View.GotoAndStop(kFrameUnlocked);
                View.Placeholder.SwapImage(largeID);
                View.Ability.TF.SetText(mData.AbilityName);
                View.Ability.Desciption.TF.SetText(mData.ShortDesc);
                // Removing the handler before adding it keeps repeated UpdateState calls from
                // stacking handlers.
                View.Ability.Desciption.InfoBtn.ButtonTap -= OnInfoButtonTapped;
                View.Ability.Desciption.InfoBtn.ButtonTap += OnInfoButtonTapped;
                View.Ability.Desciption.InfoBtn.TF.SetText(Localization.ENTRY.BUTTON_SEE_ABILITY);
                View.Ability.Placeholder.SwapImage(mData.TalismanImageId);

                // Clear button
                View.ClearBtn.Visible = Selected;

                // VFX
                View.VFX.Visible = true;
                if (mUIVFX.Parent == null)
                {
                    View.VFX.AddChild(mUIVFX);
                }

                // Rank
                MinifigUIUtils.SetRankOnStarStrip(View.StarStrip, mData.Rank);

                // Hide Aura VFX
                mWorldVFX.Enabled = false;
            }

            // Update Description display
            TrySetCollapsedState(mCollapsed, 0);
        }

		void SetStateLockedPanel(StateLockedPanel target)
        {
            // A frame without the panel is skipped.
            if (target == null) { return; }

            target.ConditionTextTF.SetText(Localization.ENTRY.BUILD_EVENT);
        }

        void OnInfoButtonTapped(object sender, EventArgs e)
        {
            // Alert data
            mSetInfoPopup.Data = mData;
            // The data is assigned before the push, so the popup shows the set that is current at
            // tap time.
            mSetInfoPopup.PushQueued(null);
        }

        /// <summary>
        /// The previous tween is killed first so two tweens never drive the description at once.
        /// </summary>
        void AnimateDescriptionState(bool collapse, int durationMS = 0)
        {
            // Kill previous
            mAnimationTween?.Kill();

            // Animate 
            if (collapse)
            {
                mAnimationTween = TweenLite.To(View.Ability.Desciption, durationMS, mCollapsedArgs, int.MinValue);
            }
            else
            {
                mAnimationTween = TweenLite.To(View.Ability.Desciption, durationMS, mExpandedArgs, int.MinValue);
            }
        }

        void OnTweenUpdating(ITween tween, object param)
        {
            UpdateUIPosition();
        }

        /// <summary>
        /// Locked slots ignore taps. The touched clip is walked up to its enclosing
        /// SwfButtonSimple. Anything other than the clear button, including a missing clear button,
        /// counts as a plain tap.
        /// </summary>
        void OnTouch(object sender, TouchEventArgs touchEvent)
        {
            // GTFO if locked
            if (Locked) { return; }

            // Determine which clip was tapped
            SwfButtonSimple btn = (sender as InteractiveObject).GetParentOfType<SwfButtonSimple>();

            // Tap or Clear?
            if (View.ClearBtn == null || btn != View.ClearBtn)
            {
                OnTapped?.Invoke();
            }
            else
            {
                OnClearRequested?.Invoke();
            }
        }
	}
}
