/*
 * Plays an unboxing animation for a set with its own camera, swapping the camera back and raising
 * OnComplete when the camera animator signals an event.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Set/Set Unboxing Controller", false)]
    internal class SetUnboxingController : Component
    {
        public CameraComponent UnboxingCamera { get; set; }
        public MaterialComponent BoxMaterial { get; set; }
        public EmbeddedAnimatorComponent CameraAnimator { get; set; }
        public EmbeddedAnimatorComponent BoxAnimator { get; set; }

        private CameraComponent oldCam;

        public event System.Action OnComplete;

        public void PlayFromBeginning(SetItem set)
        {
            if (set == null) return;
            // Stores the camera that was main, so the completion handler can make it main again.
            oldCam = World.MainCamera;
            UnboxingCamera.Main = true;
			// The box's albedo is set to the set's icon; skipped if the material is null.
			BoxMaterial.Material?.GetParameter("AlbedoMap").SetTexture(set.GetFullIconImagePath());
            CameraAnimator.Time = 0.0f;
            BoxAnimator.Time = 0.0f;
            // The handler is detached before it is attached, so only one stays attached across
            // repeated plays.
            CameraAnimator.EventHandlers -= OnUnboxingCompleted;
            CameraAnimator.EventHandlers += OnUnboxingCompleted;
        }

        private void OnUnboxingCompleted(object sender, AnimatorEventArgs e)
        {
            // Runs for each event the camera animator raises while subscribed.
            oldCam.Main = true;
            OnComplete();
        }
    }
}
