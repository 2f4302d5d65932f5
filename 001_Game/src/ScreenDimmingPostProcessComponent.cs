/*
 * Combines the scene with one render layer's own drawing through a screen dimming material.
 * PostProcess, registered one layer before this component's own, captures the source and target
 * and copies the scene into the target. This component's pass then draws its layer into the
 * cleared target, and EndPass blits the captured scene together with that drawing through the
 * dimming material. When a render layer at or past this one ends, the captured targets are
 * dropped, so each frame waits for a fresh PostProcess call.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.GraphicsSystem;

namespace Game
{
    [Component("Graphics/PostProcess/ScreenDimming", false)]
    public class ScreenDimmingPostProcessComponent : RenderLayerSubpassComponent, IPostProcess
    {
        /// <summary>
        /// Technique map used for the layer's objects during this component's pass.
        /// </summary>
        public string TechniqueName { get; set; } = "ScreenDimming";

        /// <summary>
        /// Starts dirty so the first combine writes the dimming value; setting BGDimming marks it
        /// dirty again.
        /// </summary>
        private bool mParametersDirty = true;
        private float mBGDimming = 0.6f;
        public float BGDimming {
            get { return mBGDimming; } 
            set
            {
                mBGDimming = value;
                mParametersDirty = true;
            }
        }

        public Material mScreenDimmingEffect = Material.FromFile("PostProcess/ScreenDimmingPostProcess.bdae", "");
        public Material mPassthrough = Material.FromFile("PostProcess/PassThrough.bdae", "");

        protected override void OnCreate()
        {
            base.OnCreate();
            World.EndRenderLayer += EndRenderLayer;
        }

        protected override void OnDestroy()
        {
            mScreenDimmingEffect.Dispose();
            mPassthrough.Dispose();
            World.EndRenderLayer -= EndRenderLayer;
            base.OnDestroy();
        }

        protected void UpdateMaterialParameters(Material material)
        {
            if (material != null)
            {
                // The parameter is written only after BGDimming has changed since the last write.
                if (mParametersDirty)
                {
                    material.GetParameter("BGDimming").SetValue(BGDimming);
                    mParametersDirty = false;
                }
            }
        }

        RenderTarget mSceneTarget = null;
        RenderTarget mCurrentTarget = null;

        void EndRenderLayer(int currentPass)
        {
            // Dropping the targets once this layer or a later one ends makes BeginPass skip
            // drawing until PostProcess runs again.
            if (currentPass >= this.RenderLayer && mSceneTarget != null)
            {
                mSceneTarget = null;
                mCurrentTarget = null;
            }
        }

        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            mSceneTarget = source;
            mCurrentTarget = target;

            // The scene is copied in first, so on the screen target the layer is then drawn on top
            // of it.
            mCurrentTarget.BlitTexture(mSceneTarget.ColorTexture, mPassthrough, mCurrentTarget.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.ResetRenderTarget);
        }

        bool IPostProcess.PostProcessEnabled
        {
            get
            {
                return true;
            }
        }

        int IPostProcess.PostProcessPassCount
        {
            get
            {
                return 1;
            }
        }

        string IPostProcess.RenderLayer
        {
            get
            {
                // Reports the layer before this one so PostProcess runs before the layer draws: a
                // RenderLayer of 5000 is reported as "4999".
                return (this.RenderLayer - 1).ToString();
            }
        }

        public PixelFormat[] Formats
        {
            get { return new PixelFormat[] { PostProcessManager.RenderTargetPixelFormat }; }
        }

        /// <summary>
        /// Draws only after PostProcess has given a target in this frame. The target is cleared so
        /// the layer is drawn on its own before it is combined, unless the target is the screen.
        /// </summary>
        protected override void BeginPass(GraphicsSystem.RenderPassState state)
        {
            if (Active)
            {
                if (mCurrentTarget != null)
                {
                    BeganPass = true;
                    if (!mCurrentTarget.IsScreenTarget)
                        mCurrentTarget.Clear(Color.Clear, ClearBufferBit.Color);
                    state.MaterialTechniqueMap = TechniqueName;
                    base.BeginPass(state);
                }
            }
        }

        /// <summary>
        /// Set only when BeginPass actually began the pass, so EndPass does not end one that never
        /// started.
        /// </summary>
        bool BeganPass = false;
        protected override void EndPass()
        {
            if (Active && BeganPass)
            {
                base.EndPass();
                BeganPass = false;
                // Skipped for the screen target, where the layer was drawn straight over the
                // copied scene.
                if (mSceneTarget != null && !mCurrentTarget.IsScreenTarget)
                {
                    UpdateMaterialParameters(mScreenDimmingEffect);
                    // Gives the dimming material both the captured scene and the target's freshly
                    // drawn layer, writing the result into the target.
                    mCurrentTarget.BlitTexture(mSceneTarget.ColorTexture, mCurrentTarget.ColorTexture, mScreenDimmingEffect, mCurrentTarget.IsScreenTarget ? BlitTextureOptions.None : BlitTextureOptions.ResetRenderTarget);;
                }
            }
        }
    }
}
