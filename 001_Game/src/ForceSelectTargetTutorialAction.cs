/*
 * Forces the player to select one specific enemy minifig during the action phase. Selection is by
 * tap or, when CompleteOnHold is set, by a hold that opens the minifig's info popup. Create marks
 * the minifig with a call-to-action effect and text, and OnUpdate replays the effect every
 * VFXRepeatTime milliseconds. Touch begin casts a line into the scene and records the minifig only
 * if it is the required one; end, hold and out then act on that record. While the minifig is among
 * the enemies, VerifyObject routes all touches to this step.
 */
using System.Linq;
using Common;
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using static Ixtarex.Engine.SWFComponent;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Controls.CS;
using Ixtarex.Util;

namespace Game
{
    public class ForceSelectTargetTutorialAction : ForceClickBase
    {
        public string MinifigId { get; set; }

        [FileName("VFX", "*tx")]
        public string MinifigVFX { get; set; }

        /// <summary>
        /// Interval in milliseconds between replays of the effect; zero or less disables replay.
        /// </summary>
        public float VFXRepeatTime { get; set; } = 3000;

        public bool CompleteOnHold { get; set; }



        /// <summary>
        /// Cached in Create and used by every touch handler.
        /// </summary>
        private ActionPhaseManager apManager;
        private MinifigAPControllerFrontEnd mTargetMinifig;

        private CSBdaeDisplay mVfxObject;

        private float mVFXTimer = 0;

        protected override void Create()
        {
            base.Create();
            apManager = ActionPhaseManager.Instance;

            // The marker is shown only when both the effect and the minifig id are set and a
            // matching enemy exists. The step still runs without it.
            if (!string.IsNullOrWhiteSpace(MinifigVFX) && !string.IsNullOrWhiteSpace(MinifigId))
            {
                var target = apManager.EnemyControllers.Where(fig => fig.StoreId == MinifigId).FirstOrDefault()?.GameObject;

                if (target != null)
                {
                    // The world position is projected into the scaled UI bounds so the effect sits
                    // over the minifig on the HUD.
                    var targetPos = World.MainCamera.WorldToScreen(target.WorldPosition, Game.Components.UI.UIRootNode.Instance.ScaledBounds.Size);

                    mVfxObject = Game.Components.UI.TutorialUIController.Instance.AddCallToActionVFX(MinifigVFX, targetPos, 50, 6);
                    // The prompt is placed 100 units off the marker on Y and reads as hold or tap
                    // to match CompleteOnHold.
                    Game.Components.UI.TutorialUIController.Instance.AddCallToActionText(targetPos.X, targetPos.Y - 100, CompleteOnHold ? Game.Components.UI.TutorialUIController.CTATextType.Hold : Game.Components.UI.TutorialUIController.CTATextType.Tap);
                    mVfxObject.Loop = false;
                    mVfxObject?.Start();
                    Game.Components.UI.TutorialUIController.Instance.PlayCTAAnimation();
                }
            }

            mVFXTimer = 0;
        }

        public override void OnUpdate()
        {
            // Hold detection runs even without an effect object, so CompleteOnHold can complete
            // the step; only the effect's replay needs the object.
            base.OnUpdate();

            if (mVfxObject == null) return;

            if (VFXRepeatTime > 0)
            {
                // TimeSpan.Milliseconds is the millisecond component, so each frame adds a whole
                // number. At 16 ms per frame and the default 3000, the effect replays after 188
                // frames (188 × 16 = 3008).
                mVFXTimer += World.DeltaTime.Milliseconds;
                if (mVFXTimer >= VFXRepeatTime)
                {
                    mVfxObject?.Start();
                    Game.Components.UI.TutorialUIController.Instance.PlayCTAAnimation();
                    mVFXTimer = 0;
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            Game.Components.UI.TutorialUIController.Instance?.RemoveCTAText();
            if (mVfxObject != null)
            {
                // The effect was added to the HUD layer, so it is removed from that layer.
                Game.Components.UI.UIRootNode.Instance?.RemoveFromLayer(UILayer.Hud, mVfxObject);
                mVfxObject = null;
            }
        }

        protected override bool VerifyObject(TouchPadEvent e)
        {
            // The touch position is not checked; any touch is accepted while an enemy with
            // MinifigId exists.
            return apManager.EnemyControllers.Where(fig => fig.StoreId == MinifigId).Count() > 0;
        }

        protected override void OnTouchBegin(TouchEventArgs args)
        {
            var touchLine = World.MainCamera.ScreenToWorld(args.GlobalPos);
            // Enemies are first narrowed by the active camera's distance filter, then the first
            // one whose touch collider is hit by the touch line is taken. If that is a different
            // minifig, nothing is recorded.
            var target = CameraDistanceFilter
                .ApplyFilter(apManager.CameraDirector.ActiveCamera, apManager.EnemyControllers.Select(e => e.GameObject))
                .Select(g => g.GetComponent<MinifigAPControllerFrontEnd>())
                .Where(c => c.GameObject.Components.OfType<ITouchCollider>()
                .Any(collider => collider.TestLineHit(touchLine)))
                .FirstOrDefault();

            if (target != null && target.StoreId == MinifigId)
            {
                mTargetMinifig = target;
            }
        }

        protected override void OnTouchHold(TouchEventArgs args)
        {
            // The base calls this on each update after the hold delay. In hold mode the first such
            // call opens the popup and ends the step.
            if (mTargetMinifig != null && mTargetMinifig.StoreId == MinifigId && CompleteOnHold)
            {
                mTargetMinifig.ShowMinifigInfoPopup();
                TaskCompleted = true;
                TryComplete();
            }
        }

        protected override void OnTouchOut(TouchEventArgs args)
        {
            // The base raises touch-out only when VerifyObject fails during a move, which here
            // means the minifig is no longer among the enemies.
            if (mTargetMinifig != null && mTargetMinifig.StoreId == MinifigId)
            {
                mTargetMinifig = null;
            }
        }

        protected override void OnTouchEnd(TouchEventArgs args)
        {
            if (mTargetMinifig != null && mTargetMinifig.StoreId == MinifigId)
            {
                // In tap mode a release before HOLD_DELAY selects the minifig, and the base then
                // calls TryComplete. In hold mode a short tap only clears the record.
                if (ServerTimeManager.GetInstance().GetCurrentTime().Subtract(touchTime).TotalMilliseconds < TouchManager.HOLD_DELAY)
                {
                    if (!CompleteOnHold)
                    {
                        apManager.ForceTargetSelect(mTargetMinifig);
                        TaskCompleted = true;
                    }
                }

                mTargetMinifig = null;
            }
        }
    }
}
