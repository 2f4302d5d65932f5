/*
 * Tutorial action that plays a camera fly-in from a template animation on its first run in the
 * process and ends when the animation finishes; every later run ends at once. StartAnimation
 * spawns the template, poses it at its first frame and snaps the main camera to the template's
 * named camera. OnUpdate then copies that camera onto the main camera each frame. CleanUp restores
 * the saved main-camera transform and tears the template down.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Tutorial/Action/FirstTimePiptownCameraAction")]
    public class FirstTimePiptownCameraAction : TutorialAction
    {
        private InputManager.InputHook InputHook = null;

        private const string kTransitionHomeCamera = "Home_Camera";
        private GameObject mTransitionCamContainer;
        private GameObject mTransitionCam;
        private Transform mMainCamStart;

        private CameraEaseInComponent mPiptownEaseInCam;

        /// <summary>
        /// Static, so the flag is shared across instances: only the first Create since the class
        /// was loaded plays the animation.
        /// </summary>
        private static bool sFirstTime = true;

        [FileName("Template", "*.tx")]
        public string CameraTransitionsTemplate { get; set; }

        protected override void Create()
        {
            if (sFirstTime)
            {
                sFirstTime = false;

                InputHook = new InputManager.InputHook(InputOverride, 51, World);
                StartAnimation();
            }
            else
            {
                EndAction();
            }
        }

        private bool InputOverride(InputEvent e)
        {
            //No input for now
            return true;
        }

        private void CleanUp()
        {
            // Does nothing when no transition is active, so restart, finish and Destroy can each
            // call it safely in any order.
            if (mTransitionCamContainer != null)
            {
                World.MainCamera.GameObject.WorldTransform = mMainCamStart;

                EmbeddedAnimatorComponent EmbeddedAnimatorComponent = mTransitionCamContainer.GetComponent<EmbeddedAnimatorComponent>();
                EmbeddedAnimatorComponent.EventHandlers -= AnimationFinished;

                CameraDirectorComponent.Instance.PopCamera();

                mTransitionCam = null;

                mTransitionCamContainer.Destroy();
                mTransitionCamContainer = null;
            }
        }

        [Verb("StartAnimation")]
        public void StartAnimation()
        {
            // Tearing down a previous run first keeps a restart through the verb from leaving a
            // second template or handler behind.
            CleanUp();

            mPiptownEaseInCam = World.MainCamera.GameObject.GetComponent<CameraEaseInComponent>();
            if (mPiptownEaseInCam != null)
            {
                // The ease-in camera is stopped and disabled for the transition and re-enabled
                // only when the animation finishes.
                mPiptownEaseInCam.Stop();
                mPiptownEaseInCam.Enabled = false;
            }

            mTransitionCamContainer = TemplateUtils.CreateObject(GameObject, CameraTransitionsTemplate);

            EmbeddedAnimatorComponent EmbeddedAnimatorComponent = mTransitionCamContainer.GetComponent<EmbeddedAnimatorComponent>();
            EmbeddedAnimatorComponent.EventHandlers += AnimationFinished;

            mTransitionCam = mTransitionCamContainer.GetChildByName(kTransitionHomeCamera);

            // Saved before the snap below so CleanUp can put the main camera back where it
            // started.
            mMainCamStart = World.MainCamera.GameObject.WorldTransform;

            EmbeddedAnimatorComponent.SetCurrentClip("piptown_enter");
            // Evaluating the clip at time zero gives the transition camera its first-frame pose
            // before that pose is copied.
            EmbeddedAnimatorComponent.FakeUpdate(0.0f);

            World.MainCamera.GameObject.WorldTransform = mTransitionCam.WorldTransform;
        }

        private void AnimationFinished(object sender, AnimatorEventArgs e)
        {
            CleanUp();

            if (mPiptownEaseInCam != null)
            {
                mPiptownEaseInCam.Enabled = true;
            }

            EndAction();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (mTransitionCamContainer == null) return;

            Transform Camera = mTransitionCam.WorldTransform;
            Vector3 Rotation = Camera.Rotation.ToEulerDeg();
            // Each frame the X Euler angle is reduced by 90 degrees before the transform is
            // applied, so a pitch of 90 becomes 0.
            Camera.Rotation = Quaternion.FromEulerDeg(new Vector3(Rotation.X - 90.0f, Rotation.Y, Rotation.Z));

            World.MainCamera.GameObject.WorldTransform = Camera;
        }

        public override void Destroy()
        {
            CleanUp();
            InputHook?.Dispose();
        }

    }
}
