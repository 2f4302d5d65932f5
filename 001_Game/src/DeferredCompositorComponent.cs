/*
 * Switches the world to the "Deferred" technique map and turns the Deferred technique modifier on
 * or off for the materials of existing and newly added meshes. As a post process it composites
 * four G-buffer color textures and depth into the target using light manager values. Optional SSAO
 * renders into a pair of per-view render targets that swap roles every frame, so each frame can
 * read the previous result. All per-view history is keyed by RenderInfo.ViewId. Setting a cube
 * file path loads that texture into a material-global parameter.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Engine;
using Common;
using TextureCube = Ixtarex.Engine.TextureCube;
using Component = Ixtarex.Engine.Component;

namespace Game
{

    [global::Ixtarex.Engine.Component("Graphics/PostProcess/Deferred")]
    public class DeferredCompositorComponent : Component, IDeferredRenderer, IPostProcess
    {
        /// <summary>
        /// Static, so one switch covers every instance. It is read when meshes are added and on
        /// activation.
        /// </summary>
        public static bool EnableDeferred = true;
        /// <summary>
        /// Each dictionary below is keyed by view id, so several cameras or views keep separate
        /// history.
        /// </summary>
        Dictionary<IntPtr,float> mMotion = new Dictionary<IntPtr, float>();
        Dictionary<IntPtr,Matrix4> mMatView = new Dictionary<IntPtr, Matrix4> ();
        Dictionary<IntPtr,Matrix4> mMatViewProjectionInverse = new Dictionary<IntPtr, Matrix4>();
        Dictionary<IntPtr,Matrix4> mMatViewProjection = new Dictionary<IntPtr, Matrix4>();
        Dictionary<IntPtr,Matrix4> mMatPastViewProjection = new Dictionary<IntPtr, Matrix4>();
        /// <summary>
        /// Holds two SSAO targets per view, recreated whenever that view's source size changes.
        /// </summary>
        Dictionary<IntPtr,List<RenderTarget>> mSSAOTargets = new Dictionary<IntPtr, List<RenderTarget>>();
        /// <summary>
        /// The index of the target written this frame. mOtherTargetID holds the one read from, and
        /// both flip on every SSAO frame.
        /// </summary>
        Dictionary<IntPtr,int> mCurrentTargetID = new Dictionary<IntPtr, int>();
        Dictionary<IntPtr,int> mOtherTargetID = new Dictionary<IntPtr, int>();
        /// <summary>
        /// A missing entry reads as 0, so a view's first frame always counts as resized.
        /// </summary>
        Dictionary<IntPtr,int> mPreviousSourceWidth = new Dictionary<IntPtr,int>();
        Dictionary<IntPtr,int> mPreviousSourceHeight = new Dictionary<IntPtr,int>();

        Material mDeferredCompositorMaterial;
        Material mSSAOMaterial;

        Texture mNoiseTexture;

        bool mDebugView = false;
        string mIrradianceCubeFilePath = "";
        TextureCube mIrradianceCube = null;
        string mReflectionCubeFilePath = "";
        TextureCube mReflectionCube = null;
        
        /// <summary>
        /// The two cube handles are registered in the constructor and refreshed by the cube
        /// setters.
        /// </summary>
        public struct MaterialGlobalParameters
        {
            public IMaterialParameter IrradianceCube;
            public IMaterialParameter ReflectionCube;
            public IMaterialParameter SpecStrength;
            public IMaterialParameter ReflectStrength;
            public IMaterialParameter Roughness;
        }

        MaterialGlobalParameters mGlobalParameters;

        public DeferredCompositorComponent () {
            Name = "Deferred";
            SSAORadius = 4.0f;
            SSAOStrength = 3.0f;
            SSAOEnabled = false;
            mMotion = new Dictionary<IntPtr, float> ();
            mSSAOMaterial = null;
            mPreviousSourceWidth = new Dictionary<IntPtr, int> ();
            mPreviousSourceHeight = new Dictionary<IntPtr, int> ();

            mMatView = new Dictionary<IntPtr, Matrix4> ();
            mMatViewProjectionInverse = new Dictionary<IntPtr, Matrix4> ();
            mMatViewProjection = new Dictionary<IntPtr, Matrix4> ();
            mMatPastViewProjection = new Dictionary<IntPtr, Matrix4> ();
            mSSAOTargets = new Dictionary<IntPtr, List<RenderTarget>> ();
            mCurrentTargetID = new Dictionary<IntPtr, int> ();
            mOtherTargetID = new Dictionary<IntPtr, int> ();

            // Registers the cubes as global parameters and sets them to null, so materials see no
            // cube until a path is assigned.
            mGlobalParameters.IrradianceCube = Material.AddGlobalParameter("IrradianceCube",typeof(TextureCube));
            mGlobalParameters.ReflectionCube = Material.AddGlobalParameter("ReflectionCube",typeof(TextureCube));
            mGlobalParameters.IrradianceCube.SetValue(null);
            mGlobalParameters.ReflectionCube.SetValue(null);

            mDeferredCompositorMaterial = Material.FromFile ("PostProcess/Deferred.bdae", "");

            // A failed noise load is only logged. mNoiseTexture stays null and is passed as null
            // to the SSAO blit.
            try {
                mNoiseTexture = Texture.FromFile ("3d/VFX/Perlin4.tga", Texture.CreateOptions.ResolveMipMaps);
            } catch (Exception e) {
                LogUtils.Warning ("[DeferredPostProcess]: Could not load noise textures: " + e.Message);
            }
            if (mNoiseTexture != null) {
                mNoiseTexture.Filter = TextureFilter.Anisotropic;
            }


            // Lets meshes created later get the Deferred setting. OnDestroy removes this handler.
            World.GetGroup (typeof(MeshComponent), ComponentGroupOptions.None).ComponentAdded += MeshComponentAdded;
        }

        /// <summary>
        /// Releases textures, materials and render targets before detaching from the mesh group.
        /// </summary>
        protected override void OnDestroy() {
            Dispose();
            World.GetGroup (typeof(MeshComponent), ComponentGroupOptions.None).ComponentAdded -= MeshComponentAdded;
        }

        /// <summary>
        /// A new mesh is switched on only when the static switch and this component are both
        /// enabled. Otherwise it is explicitly switched off.
        /// </summary>
        void MeshComponentAdded(Component comp, ComponentGroup meshGroup) {
            MeshComponent mesh = comp as MeshComponent;
            if (mesh != null) {
                EnableDeferredOnMesh(mesh, (EnableDeferred) && Enabled);
            }
        }

        public bool WithMipMaps {
            get { return false; }
        }
        public IPostProcess Compositor {
            get { return this; }
        }
        public bool RendererEnabled {
            get {return true;}
        }
        public string CompositLayer {
            // Compositing happens on the last render layer.
            get {return World.RenderLayer.Last.ToString();}
        }
        public bool PostProcessEnabled {
            get {return false;}
        }
        public int PostProcessPassCount {
            get {return 1;}
        }
        public string RenderLayer {
            get {return "";}
        }

        /// <summary>
        /// Does nothing while this component is disabled or deferred rendering is switched off
        /// globally.
        /// </summary>
        void SetDeferredTechniqueMap() {
            if (!Enabled) return;
            if (EnableDeferred) {
                World.GetTechniqueMapManager().Current = "Deferred";
            }
        }
        public override void OnStart() {
            SetDeferredTechniqueMap();
        }
        /// <summary>
        /// i follows the material slot, so the UserData flag matches the right material. Blended
        /// materials and materials without a Deferred modifier are left untouched.
        /// </summary>
        void EnableDeferredOnMesh(MeshComponent mesh, bool enable) {
            if (mesh != null) {
                int i = 0;
                foreach(Material mat in mesh.Materials) {
                    if (mat.TechniqueModifiers.ContainsKey("Deferred") && !mat.BlendMode.Enabled) {
                        mesh.UserData.SetDeferred(i, enable);
                        mat.SetTechniqueModifierEnabled("Deferred", enable);
                    }
                    ++i;
                }
            }
        }

        void EnumerateAndEnableDeferred(bool enable) {
            foreach(Component comp in World.EnumerateGroupComponents(World.GetGroup<MeshComponent>())) {
                EnableDeferredOnMesh(comp as MeshComponent, enable);
            }
        }

        /// <summary>
        /// MeshComponentAdded covers only meshes added later, so activation also walks every
        /// existing mesh.
        /// </summary>
        public override void OnActivate() {
            SetDeferredTechniqueMap();

            if (EnableDeferred) {
                World.GetTechniqueMapManager().Current = "Deferred";

                EnumerateAndEnableDeferred(true);
            }
        }

        /// <summary>
        /// Clears the technique map only if it still reads "Deferred", so a map chosen elsewhere is
        /// kept. Every mesh is switched off regardless of EnableDeferred.
        /// </summary>
        public override void OnDeactivate() {
            if (World.GetTechniqueMapManager().Current == "Deferred") {
                World.GetTechniqueMapManager().Current = null;
            }

            EnumerateAndEnableDeferred(false);
        }

        public override void OnEditorUpdate() {
            OnUpdate(); // for previews in editors (like material presets)
        }

        /// <summary>
        /// Each field is nulled after disposal, so repeat calls skip them.
        /// </summary>
        public void Dispose() {
            DisposeAllRenderTargets();
            if (mNoiseTexture != null) {
                mNoiseTexture.Dispose();
                mNoiseTexture = null;
            }
            if(mIrradianceCube != null) {
                mIrradianceCube.Dispose();
                mIrradianceCube = null;
            }
            if(mReflectionCube != null) {
                mReflectionCube.Dispose();
                mReflectionCube = null;
            }

            if (mDeferredCompositorMaterial != null) {
                mDeferredCompositorMaterial.Dispose();
                mDeferredCompositorMaterial = null;
            }
            if (mSSAOMaterial != null) {
                mSSAOMaterial.Dispose();
                mSSAOMaterial = null;
            }
        }

        /// <summary>
        /// Disposes the targets and empties the same list, so the resize path can refill it in
        /// place.
        /// </summary>
        void DisposeRenderTargets (List<RenderTarget> targets)
        {
            if (targets != null) {
                foreach (RenderTarget rt in targets) {
                    rt.Dispose ();
                }
            }
            targets.Clear ();
        }

        /// <summary>
        /// Disposes every view's targets and then drops all view entries.
        /// </summary>
        void DisposeAllRenderTargets ()
        {
            foreach (KeyValuePair<IntPtr,List<RenderTarget>> target in mSSAOTargets) {
                DisposeRenderTargets (target.Value);
            }
            mSSAOTargets.Clear ();
        }

        /// <summary>
        /// Without at least four color textures and a depth texture, it returns without writing the
        /// target.
        /// </summary>
        public virtual void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass) {
            if (source.ColorTextures.Count < 4 || !source.HasDepthTexture) return;

            // Refreshed on every call, so changes to shadow-map activity and to the SSAO toggle
            // take effect in the next frame.
            SetModifiers();
            if(renderInfo.Camera != null) {
                mDeferredCompositorMaterial?.GetParameter("camPosition").SetValue(renderInfo.Camera.GameObject.WorldPosition);
            }

            if (SSAOEnabled) {
                // The SSAO material is loaded the first time SSAO is used and kept until Dispose.
                if (mSSAOMaterial == null) {
                    mSSAOMaterial = Material.FromFile ("PostProcess/SSAO.bdae", "");
                }
                if (mSSAOMaterial != null) {
                    mSSAOMaterial.CurrentTechnique = "SSAODeferred";
                }

                var viewId = renderInfo.ViewId;
                var prevwidth = 0;
                var prevheight = 0;
                mPreviousSourceWidth.TryGetValue (viewId, out prevwidth);
                mPreviousSourceHeight.TryGetValue (viewId, out prevheight);
                // Example: on the first frame the stored size reads 0x0, so a 1280x720 source
                // counts as resized and gets fresh targets. Later frames at the same size reuse
                // them.
                bool resized =  (source.Width != prevwidth || source.Height != prevheight);
                if(resized) {
                    mPreviousSourceWidth[viewId] = source.Width;
                    mPreviousSourceHeight[viewId] = source.Height;

                    // After this branch the list holds exactly two targets of the current size.
                    if(mSSAOTargets.ContainsKey (viewId)) {
                        DisposeRenderTargets(mSSAOTargets[viewId]);
                    }else {
                        mSSAOTargets.Add(viewId, new List<RenderTarget>());
                    }
                    mSSAOTargets [viewId].Add (new RenderTarget (source.Width, source.Height, PixelFormat.RGBA8888, DepthFormat.Depth32, RenderTargetOptions.None));
                    mSSAOTargets [viewId].Add (new RenderTarget (source.Width, source.Height, PixelFormat.RGBA8888, DepthFormat.Depth32, RenderTargetOptions.None));
                }

                // Must run before the blit, because it creates or swaps the current and other
                // indices that the blit indexes.
                UpdateSSAOMaterial (renderInfo);

                mSSAOMaterial?.GetParameter ("normalSampler").SetValue (source.ColorTextures [2]);


                // Writes the current target while sampling the other target's color (last frame's
                // SSAO) together with depth and noise, so no texture is read and written in the
                // same pass.
                mSSAOTargets[viewId][mCurrentTargetID[viewId]].BlitTexture (mSSAOTargets[viewId] [mOtherTargetID[viewId]].ColorTexture, source.DepthTexture, 
                                                                            mNoiseTexture, mSSAOMaterial, BlitTextureOptions.MultiPassMaterial);

                // The compositor samples the SSAO result written this frame.
                mDeferredCompositorMaterial?.GetParameter ("ssaoSampler").SetValue (mSSAOTargets[viewId] [mCurrentTargetID[viewId]].ColorTexture);
                mDeferredCompositorMaterial?.GetParameter ("depthSampler").SetValue (source.DepthTexture);
            }

            // Light matrices are brought up to date before their values are copied into the
            // compositor material.
            World.GetGlobalComponent<LightManagerGameComponent>().UpdateLightMatricesForDeferred();
            World.GetGlobalComponent<LightManagerGameComponent>().setValues(mDeferredCompositorMaterial);
            mDeferredCompositorMaterial?.GetParameter ("texture3").SetValue (source.ColorTextures [3]);
            // Color textures 0 to 2 are passed as blit inputs. Texture 3 reaches the shader
            // through the "texture3" parameter set just above.
            target.BlitTexture (source.ColorTextures [0], source.ColorTextures [1], source.ColorTextures [2], mDeferredCompositorMaterial, BlitTextureOptions.MultiPassMaterial);
        }

        void SetModifiers() {
            if(World.GetShadowMap() != null) {
                mDeferredCompositorMaterial.SetTechniqueModifierEnabled("ShadowMap",World.GetShadowMap().Active);
            }
            mDeferredCompositorMaterial.SetTechniqueModifierEnabled("SSAO",SSAOEnabled);
        }

        /// <summary>
        /// Keeps each view's camera matrix history. Storing the past matrix before overwriting the
        /// current one gives vpMatPast last frame's value.
        /// </summary>
        void UpdateSSAOMaterial(RenderInfo renderInfo) {
            var viewId = renderInfo.ViewId;

            if (renderInfo.Camera != null) {
                if (!mMatViewProjection.ContainsKey(viewId)) {
                    mMatViewProjection[viewId] = renderInfo.Camera.ViewProjection;
                }
                // On a view's first frame the stored matrix equals the current one, so motion is
                // 0. Any later camera change yields 1.
                mMotion[viewId] = mMatViewProjection [viewId] != renderInfo.Camera.ViewProjection ? 1.0f : 0.0f;
                mMatPastViewProjection[viewId] = mMatViewProjection[viewId];
                mMatViewProjectionInverse [viewId] = renderInfo.Camera.ViewProjectionInverse;
                mMatViewProjection [viewId] = renderInfo.Camera.ViewProjection;
                mMatView [viewId] = renderInfo.Camera.View;

                mSSAOMaterial?.GetParameter ("camPosition").SetValue (renderInfo.Camera.GameObject.WorldPosition);
                mSSAOMaterial?.GetParameter ("motion").SetValue (mMotion [viewId]);
                mSSAOMaterial?.GetParameter ("vpMat").SetValue (mMatViewProjection [viewId]);
                mSSAOMaterial?.GetParameter ("vpiMat").SetValue (mMatViewProjectionInverse [viewId]);
                mSSAOMaterial?.GetParameter ("vpMatPast").SetValue (mMatPastViewProjection[viewId]);
            }
            // On a view's first call the indices are 0 and 1. After that both flip every call,
            // giving 1 and 0, then 0 and 1, and this happens even without a camera.
            if (!mCurrentTargetID.ContainsKey(viewId) || !mOtherTargetID.ContainsKey(viewId)) {
                mCurrentTargetID [viewId] = 0;
                mOtherTargetID [viewId] = 1;
            }
            else {
                mCurrentTargetID [viewId] = (mCurrentTargetID [viewId] + 1) % 2;
                mOtherTargetID [viewId] = (mOtherTargetID [viewId] + 1) % 2;
            }
            // This method is called only from the SSAO branch, so this is always 1 here.
            mSSAOMaterial?.GetParameter ("ssaoEnabled").SetValue(SSAOEnabled ? 1 : 0);
            mSSAOMaterial?.GetParameter ("radius").SetValue (SSAORadius);
            mDeferredCompositorMaterial?.GetParameter ("ssaoStrength").SetValue (SSAOStrength);
            mSSAOMaterial?.GetParameter ("ssaoStrength").SetValue (SSAOStrength);
            
        }

        /// <summary>
        /// Read on every PostProcess. Turning it on triggers the lazy SSAO material load.
        /// </summary>
        [DefaultValue(false)]
        [Description("Enabled")]
        [Category("010.SSAO")]
        public bool SSAOEnabled { get; set; }


        [Category("010.SSAO")]
        public bool DebugView {
            get{return mDebugView;}
            set{mDebugView = value;}
        }

        [Category("010.SSAO")]
        [Description("Radius")]
        [DefaultValue(5.0f)]
        [global::Ixtarex.Util.EnabledIf("ssaoEnabled")]
        public float SSAORadius { get; set; }

        [Ixtarex.Util.EnabledIf("ssaoEnabled")]
        [DefaultValue(3.0f)]
        [Category("010.SSAO")][Description("Strength")]
        public float SSAOStrength { get; set; }

        /// <summary>
        /// A load failure is swallowed and leaves tex null, which clears the cube.
        /// </summary>
        [global::Ixtarex.Util.Texture]
        public string IrradianceCubeFilePath {
            get{return mIrradianceCubeFilePath;}
            set {
                mIrradianceCubeFilePath = value;
                Texture tex = null;
                try {
                    tex = Texture.FromFile(mIrradianceCubeFilePath,Texture.CreateOptions.ResolveMipMaps);
                }catch(Exception) {
                }
                IrradianceCube = (TextureCube)tex;
            }
        }
        /// <summary>
        /// Disposes the previous cube before replacing it, and pushes the new one to the global
        /// parameter so every material sees it.
        /// </summary>
        TextureCube IrradianceCube {
            set {
                mIrradianceCube?.Dispose();
                mIrradianceCube = value;
                mGlobalParameters.IrradianceCube.SetValue(mIrradianceCube);
            }
        }
        /// <summary>
        /// Works like IrradianceCubeFilePath: a failed load clears the reflection cube.
        /// </summary>
        [global::Ixtarex.Util.Texture]
        public string ReflectionCubeFilePath {
            get{return mReflectionCubeFilePath;}
            set {
                mReflectionCubeFilePath = value;
                Texture tex = null;
                try {
                    tex = Texture.FromFile(mReflectionCubeFilePath,Texture.CreateOptions.ResolveMipMaps);
                }catch(Exception) {
                }
                ReflectionCube = (TextureCube)tex;
            }
        }
        TextureCube ReflectionCube {
            set {
                mReflectionCube?.Dispose();
                mReflectionCube = value;
                mGlobalParameters.ReflectionCube.SetValue(mReflectionCube);
            }
        }
    }
}
