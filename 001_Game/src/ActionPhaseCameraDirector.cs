/*
 * Wraps the base camera director with camera moves for the action phase: returning to a default
 * transform and zooming toward an ability's focus point. It keeps its own copy of the battle
 * speed, updated through the manager's change event, to scale the return-to-default time. Moves go
 * through RunAnimationTask, which runs one move at a time and drops requests made while one is
 * running.
 */
using Ixtarex.Engine;

namespace Game
{
    public class ActionPhaseCameraDirector
    {
        /// <summary>
        /// Fixed duration of an ability zoom, not scaled by battle speed.
        /// </summary>
        private const float kDefaultAbilityAnimationSpeed = 0.66f;

        private Transform CameraTransform => ActiveCamera.GameObject.WorldTransform;
        public CameraComponent ActiveCamera => mBaseDirector.ActiveCamera;
        public CameraComponent DefaultCamera => mBaseDirector.DefaultCamera;
        private GameTask mAnimationTask;

        private CameraDirectorComponent mBaseDirector;
        private Transform mDefaultTransform;
        private float mBattleSpeed;

        public ActionPhaseCameraDirector(ActionPhaseManager actionPhaseManager, CameraDirectorComponent baseDirector, Transform defaultTransform)
        {
            mBaseDirector = baseDirector;
            mBattleSpeed = actionPhaseManager.BattleSpeed;
            mDefaultTransform = defaultTransform;

            actionPhaseManager.OnBattleSpeedChanged +=
                    (sender, battleSpeed) => mBattleSpeed = battleSpeed;
        }

        public void PushCamera(CameraComponent camera) => mBaseDirector.PushCamera(camera);

        public bool PopCamera() => mBaseDirector.PopCamera();

        public void MoveTo(TweenTransform startTransform, TweenTransform endTransform, float duration)
                => mBaseDirector.MoveTo(startTransform, endTransform, duration);

        public void MoveTo(TweenTransform endTransform, float duration) => mBaseDirector.MoveTo(endTransform, duration);

        /// <summary>
        /// The default return takes 0.5 seconds at speed 1 and 0.25 seconds at speed 2.
        /// </summary>
        public void MoveToDefaultPosition() => MoveToDefaultPosition(0.5f/mBattleSpeed);
        public void MoveToDefaultPosition(float duration) => RunAnimationTask(mBaseDirector.MakeMoveToTask(new TweenTransform(mDefaultTransform), duration));

        /// <summary>
        /// Does nothing while a camera move is running.
        /// </summary>
        public void AnimateAbility(Vector3 focusPoint, float deltaDistance)
        {
            if (mAnimationTask == null)
            {
                OnAnimateAbility(focusPoint, deltaDistance);
            }
        }

        /// <summary>
        /// Skips the check above, but RunAnimationTask still ignores the move if one is running.
        /// </summary>
        public void ForceAnimateAbility(Vector3 focusPoint, float deltaDistance)
        {
            OnAnimateAbility(focusPoint, deltaDistance);
        }

        private void OnAnimateAbility(Vector3 focusPoint, float deltaDistance)
        {
            Vector3 focalVector = focusPoint - CameraTransform.Translation;
            Vector3 cameraDirection = focalVector.GetNormalized();
            // The end point is offset from the default position, not the current one, so repeated
            // zooms do not add up: a delta of 1 lands one unit from the default toward the focus,
            // and a negative delta moves back.
            Vector3 animationEnd = mDefaultTransform.Translation + deltaDistance * cameraDirection;
            Quaternion idealRotation = Quaternion.LookRotation(cameraDirection, Vector3.Up);
            // Turns at most 15 degrees from the current rotation toward looking at the focus
            // point.
            Quaternion animationRotation = Quaternion.RotateTowards(CameraTransform.Rotation,
                    idealRotation, Angle.FromDegrees(15));

            RunAnimationTask(mBaseDirector.MakeMoveToTask(
                    new TweenTransform(animationEnd, animationRotation), kDefaultAbilityAnimationSpeed));
        }

        public void ShakeCamera() => new ShakeCameraTask(mBaseDirector).Run();

        private void RunAnimationTask(GameTask task)
        {
            if (mAnimationTask == null)
            {
                mAnimationTask = task;
                // Clearing the field when the task finishes lets the next move run.
                mAnimationTask.Finished += (sender, e) => mAnimationTask = null;
                mAnimationTask.Run();
            }
        }
    }
}
