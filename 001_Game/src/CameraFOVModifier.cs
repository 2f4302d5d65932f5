/*
 * Widens a camera's field of view before each render so that a scene framed for a target aspect
 * ratio stays in view on other screen shapes. The first recalculation records the camera's current
 * FOV as the baseline. Later passes derive the FOV from that baseline, the screen aspect and the
 * target aspect, and they run only when the screen aspect has changed. Deactivation or destruction
 * writes the baseline back to the camera and clears the cached state, so the next recalculation
 * records a fresh baseline.
 */
using Ixtarex.Engine;
using System;
using System.ComponentModel;

namespace Game
{
    [Component(COMPONENTPATH)]
    public class CameraFOVModifier : Ixtarex.Engine.Component
    {
        #region Constants
        public const String COMPONENTPATH = "Graphics/CameraFOVModifier";
        #endregion

        #region Properties
        private float mTargetAspectRatio = 1.7786666f;

        [Description("1334x750 resolution")]
        public float TargetAspectRatio
        {
            get { return mTargetAspectRatio; }
            set
            {
                mTargetAspectRatio = value;
                // Setting the cached aspect to -1 makes the next RecalculateFOV see a mismatch and
                // recompute with the new target, even when the screen size has not changed.
                mLastAspect = -1.0f;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Baseline FOV captured on the first recalculation. Angle.Zero is the marker for "not
        /// captured yet".
        /// </summary>
        private Angle mCamFOVOriginal = Angle.Zero;
        /// <summary>
        /// Last screen aspect a FOV was computed for. -1 can never equal a real width/height ratio,
        /// so it forces a recompute.
        /// </summary>
        private float mLastAspect = -1.0f;
        #endregion

        #region Methods
        /// <summary>
        /// The baseline is written back only if one was captured. The cached state is cleared even
        /// when the GameObject has no camera component.
        /// </summary>
        void RestoreDefaults()
        {
            CameraComponent cameraComponent = GameObject.GetComponent<CameraComponent>();
            if (cameraComponent != null)
            {
                if (mCamFOVOriginal != Angle.Zero)
                {
                    cameraComponent.FOV = mCamFOVOriginal;
                }
            }
            // Clearing after the restore means a later activation captures its baseline from the
            // restored FOV.
            Reset();
        }

        /// <summary>
        /// Calling Reset alone, without restoring, means the camera's current and possibly widened
        /// FOV becomes the new baseline on the next recalculation.
        /// </summary>
        public void Reset()
        {
            mLastAspect = -1.0f;
            mCamFOVOriginal = Angle.Zero;
        }

        public override void OnDeactivate()
        {
            RestoreDefaults();
        }

        protected override void OnDestroy()
        {
            RestoreDefaults();
        }

        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // No adjustment happens while World.PlayMode is Preview.
            if (World.PlayMode != PlayMode.Preview)
            {
                RecalculateFOV();
            }
        }

        public void RecalculateFOV()
        {
            // A 2000x1000 screen gives 2.0. A repeated screen size yields the identical float, so
            // the equality check below is exact.
            float aspectRatio = (float)RenderTarget.ScreenRenderTarget.Width / (float)RenderTarget.ScreenRenderTarget.Height;
            if (aspectRatio != mLastAspect)
            {
                CameraComponent camera = GameObject.GetComponent<CameraComponent>();
                if (camera != null)
                {
                    // The aspect is cached only when a camera exists, so without one the check is
                    // retried every frame.
                    mLastAspect = aspectRatio;
                    Angle newFov = camera.FOV;
                    // The baseline is taken before any FOV is written, so later passes always
                    // scale from the unmodified value.
                    if (mCamFOVOriginal == Angle.Zero)
                    {
                        mCamFOVOriginal = newFov;
                    }
                    switch (camera.FOVMode)
                    {
                        case CameraComponent.FOVModeType.HORIZONTAL:
                            {
                                // A horizontal FOV is kept for narrow screens. On wider screens
                                // it grows so the vertical extent of the target aspect is kept:
                                // target 16:9 on 2:1 with 60° gives 2·atan(2/1.778·tan30°) ≈ 66°.
                                if (aspectRatio > TargetAspectRatio)
                                {
                                    newFov = Angle.FromRadians(2.0f * (float)Math.Atan(aspectRatio / TargetAspectRatio * Math.Tan(mCamFOVOriginal.Radians * 0.5f)));
                                }
                                else
                                {
                                    newFov = mCamFOVOriginal;
                                }
                            }
                            break;
                        case CameraComponent.FOVModeType.VERTICAL:
                        // Any mode other than HORIZONTAL is handled as a vertical FOV.
                        default:
                            {
                                // A vertical FOV is kept for wide screens and grows on narrower
                                // ones so the horizontal extent of the target aspect is kept.
                                if (aspectRatio < TargetAspectRatio)
                                {
                                    // Target 1.778 on a 4:3 screen (1.333) with 60° gives
                                    // 2·atan(1.333·tan30°) ≈ 75°.
                                    newFov = Angle.FromRadians(2.0f * (float)Math.Atan(TargetAspectRatio / aspectRatio * Math.Tan(mCamFOVOriginal.Radians * 0.5f)));
                                }
                                else
                                {
                                    newFov = mCamFOVOriginal;
                                }
                            }
                            break;
                    }
                    // The FOV is always assigned, even when it equals the baseline, so going back
                    // to a screen near the target aspect undoes an earlier widening.
                    camera.FOV = newFov;
                }
            }
        }
        #endregion
    }
}
