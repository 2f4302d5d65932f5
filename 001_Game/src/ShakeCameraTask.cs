/*
 * Shakes the active camera back and forth along a randomly tilted up direction, with swings that
 * shrink until a final move returns it to where it began. Each swing is a camera-director move
 * task, and its completion calls OnSingleShakeDone. That method advances the step, computes the
 * next amplitude and duration, and flips the direction. After kMaxSteps swings, a last move
 * restores the initial transform and finishes the task.
 */
using System;
using Ixtarex.Engine;
namespace Game
{
    public class ShakeCameraTask : GameTask
    {
        private const float kInitialSpeedFactor = 1;
        private const float kSpeedFactorStepMultiplier = 0.8f;
        private const int kMaxSteps = 10;

        private CameraDirectorComponent mCameraDirector;
        private float mAmplitude = 0.075f;

        private int mStep = 0;
        private Transform mInitialTransform;
        Vector3 mDisplacementVector;

        private Transform CameraTransform => mCameraDirector.ActiveCamera.GameObject.WorldTransform;

        public ShakeCameraTask(CameraDirectorComponent cameraDirector)
        {
            mCameraDirector = cameraDirector;
        }

        protected override void OnRun()
        {
            mInitialTransform = CameraTransform;
            mDisplacementVector = GenerateRandomDisplacementVector(CameraTransform.Rotation);

            // First swing: 0.075 units lasting 0.075, since kInitialSpeedFactor is 1.
            ApplyShake(mDisplacementVector * mAmplitude, kInitialSpeedFactor * mAmplitude);
        }

        private void OnSingleShakeDone()
        {
            if (++mStep == kMaxSteps)
            {
                // The return duration scales with how far the camera ended from the start, times
                // 0.8^10 (about 0.107).
                var totalTranslation = (CameraTransform.Translation - mInitialTransform.Translation).Length;
                GameTaskUtils.Run(mCameraDirector.MakeMoveToTask(new TweenTransform(mInitialTransform), totalTranslation * GetSpeedFactor(mStep)), Finish);
                return;
            }

            float previousAmplitude = mAmplitude;
            mAmplitude *= GetAmplitudeFactorForStep(mStep);
            // Each swing starts from the previous offset, so it covers the old amplitude plus the
            // new one. Example at step 1: 0.075 becomes 0.0375, giving 0.1125 against direction
            // -1, with duration 0.1125 * 0.8 = 0.09.
            float currentAmplitude = previousAmplitude + mAmplitude;

            ApplyShake(mDisplacementVector * currentAmplitude * GetDirectionFactor(mStep), currentAmplitude * GetSpeedFactor(mStep));
        }

        private void ApplyShake(Vector3 displacement, float duration) => GameTaskUtils.Run(mCameraDirector.MakeMoveToTask(new TweenTransform(CameraTransform.Translation + displacement), duration), OnSingleShakeDone);

        private static Vector3 GenerateRandomDisplacementVector(Quaternion cameraRotation)
        {
            int maxAngleInDegrees = 60;

            var random = new FastRandom();
            // If NextInt is non-negative, the tilt lies between -30 and 29 degrees.
            float rotateProgress = random.NextInt() % maxAngleInDegrees - (maxAngleInDegrees / 2);
            // Rotating about the camera's front axis tilts the up vector within the view plane.
            Vector3 rotationAxis = cameraRotation * Vector3.Front;

            Quaternion rotationQuaternion = Quaternion.FromAngleAxis(Angle.FromDegrees(rotateProgress), rotationAxis);

            return rotationQuaternion * cameraRotation * Vector3.Up;
        }

        /// <summary>
        /// Reduces to 1 - 1/(step + 1), so steps 1, 2 and 3 give 0.5, 0.667 and 0.75.
        /// </summary>
        private static float GetAmplitudeFactorForStep(int step) => 1 - (1 / (2 * step * 0.5f + 1));

        private static float GetDirectionFactor(int step) => step % 2 == 0 ? 1.0f : -1.0f;

        private static float GetSpeedFactor(int step) => (float)(kInitialSpeedFactor * System.Math.Pow(kSpeedFactorStepMultiplier, step));
    }
}
