/*
 * Runs a three-pass depth-of-field post process over one shared material. On pass 0 it derives
 * focus parameters from the camera's near and far distances, and from either the fixed Focus value
 * or the focus object's depth along the view axis. It then writes the PrepDepth result from source
 * color and depth, and binds that result as "origSource". Passes 1 and 2 apply BlurOne and
 * BlurFinal. The material keeps every parameter set in pass 0 while the later passes run.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Ixtarex.Engine;
using Common;
using Ixtarex.Util;

namespace Game
{
    [global::Ixtarex.Engine.Component("Graphics/Post Process/Depth of Field")]
    public class DOFComponent : PostProcessComponent
    {
        public GameObject FocusObject { get; set; }

        /// <summary>
        /// Each of the three passes has its own branch in the switch inside PostProcess.
        /// </summary>
        public override int PostProcessPassCount {
            get{return 3;}
        }
        public override bool PostProcessEnabled {
            get {
                // If no options manager instance exists, the effect stays enabled.
                return DeviceOptionsManager.GetInstance()?.EnableDOF ?? true;
            }
        }

        /// <summary>
        /// Pass 0 scales Ratio by the camera span over 40000. With near 0.1 and far 1000.1 the span
        /// is 1000, so 75 becomes 1.875.
        /// </summary>
        public float Ratio { get; set; } = 75;
        public float Focus { get; set; } = 0;
        /// <summary>
        /// World units. Pass 0 divides this by the camera span and clamps it to [0,1], so 2 over a
        /// span of 1000 gives 0.002.
        /// </summary>
        public float FocusRange { get; set; } = 2f;

        PassThroughPostProcess mPassthroughMaterial = new PassThroughPostProcess();

        public DOFComponent() : base("PostProcess/DepthOfField.bdae", false) {
        }
        /// <summary>
        /// Disposes every non-null target and then empties the dictionary, so it can be refilled. A
        /// null dictionary is ignored.
        /// </summary>
        void DisposeTargets(Dictionary<int, RenderTarget> targets)
        {
            if (targets != null) {
                foreach (var target in targets) {
                    if (target.Value != null) {
                        target.Value.Dispose ();
                    }
                }
                targets.Clear ();
            }
        }

        /// <summary>
        /// Nulling the passthrough material after disposing it makes a second call skip it through
        /// the null-conditional.
        /// </summary>
        public override void Dispose ()
        {
            base.Dispose();
            mPassthroughMaterial?.Dispose();
            mPassthroughMaterial = null;
        }
        protected override void UpdateMaterialParameters(Material material) {
        }

        /// <summary>
        /// Returns the smallest power of two that is at least v, for example 600 gives 1024. Any v
        /// of 1 or less gives 1.
        /// </summary>
        int RoundUp2powerOfTwo(int v) {
            int p = 1;
            while(p < v) {
                p = p << 1;
            }
            return p;
        }

        public override void PostProcess (RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // Every pass needs a live camera for the near and far planes and for the focus-object
            // distance, so all passes are skipped without one.
            if (renderInfo.Camera == null || renderInfo.Camera.Destroyed) return;

            var viewId = renderInfo.ViewId;

            if(pass == 0) {
                float nearClipDistance = renderInfo.Camera.Near;
                float farClipDistance = renderInfo.Camera.Far;
                float distanceRange = farClipDistance - nearClipDistance;
                float ratioScale = distanceRange / 40000.0f;
                float mRatio = Ratio * ratioScale;
                float focusRangeNormalized = FocusRange / distanceRange;
                focusRangeNormalized = Math.Min(Math.Max(focusRangeNormalized,0.0f),1.0f);

                material.GetParameter ("fNear").SetValue (nearClipDistance);
                material.GetParameter ("fFar").SetValue (farClipDistance);
                material.GetParameter ("ratio").SetValue (mRatio);
                material.GetParameter ("focusRange").SetValue (focusRangeNormalized);

                float focusDistance = Focus;

                if(FocusObject != null) {
                    //calculate angle
                    Vector3 targetSphere = FocusObject.WorldPosition;
                    // The straight-line distance is multiplied by |cos| of the angle between the
                    // camera front and the direction to the object, which gives its depth along
                    // the view axis. At distance 10 and 60° the result is 5. Because of Abs, an
                    // object behind the camera also yields a positive depth.
                    focusDistance = targetSphere.Distance(renderInfo.Camera.GameObject.WorldPosition);

                    Vector3 cameraVector = renderInfo.Camera.FrontVector;
                    Vector3 objectVector = (targetSphere - renderInfo.Camera.GameObject.WorldPosition).GetNormalized();
                    float dot = Math.Abs (cameraVector.Dot (objectVector));
                    focusDistance *= dot;
                }
                // Maps the focus depth linearly, giving 0 at the near plane and 1 at the far
                // plane, with no clamping. With near 0.1, far 100.1 and focus 10.1 the value is
                // 0.1.
                float focusRelative = (focusDistance - nearClipDistance) / (farClipDistance - nearClipDistance);
                material.GetParameter ("focus").SetValue (focusRelative);
            }

            switch(pass) {
                case 0:
                    material.CurrentTechnique = "PrepDepth";
                    target.BlitTexture(source.ColorTexture, source.DepthTexture, material, BlitTextureOptions.MultiPassMaterial);
                    // Pass 0's output is bound on the shared material, so it is still set when
                    // passes 1 and 2 run.
                    material.GetParameter ("origSource").SetValue (target.ColorTexture);
                    break;
                case 1:
                    material.CurrentTechnique = "BlurOne";
                    target.BlitTexture(source.ColorTexture, material, BlitTextureOptions.MultiPassMaterial);
                    break;
                case 2:
                    material.CurrentTechnique = "BlurFinal";
                    // Only the final pass drops MultiPassMaterial, and only when it writes
                    // straight to the screen.
                    target.BlitTexture(source.ColorTexture, material, target.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.MultiPassMaterial);
                    break;
            }
        }
    }
}
