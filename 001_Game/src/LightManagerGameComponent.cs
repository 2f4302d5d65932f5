/*
 * Tracks registered lights, light rigs and meshes, picks the active rig, and works out which
 * dynamic omni and box lights touch each mesh. Those lights are packed into fixed-size arrays and
 * written into the mesh's materials and, for statically batched meshes, into cloned batch
 * materials cached per light combination. Lights and rigs register themselves, and OnUpdate
 * (reached through OnEditorUpdate in the editor) rebuilds the light selection when dirty and
 * pushes new data to every affected mesh. OnPostRender and UpdateMeshes re-test moved meshes
 * through OnMeshTransformed. The per-type light lists and arrays are shared scratch state: for one
 * mesh, UpdateLightMatricesForMesh must run before UpdateMaterialLightParams and
 * ChangeMaterialLight, because both read what it leaves behind.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Light manager component whose lightRigs list order selects the active rig, and which owns
	/// the mesh-to-light links and the cloned batch materials it disposes on refresh or destroy.
	/// </summary>
	[Scriptable]
	[Component("Graphics/Lighting/LightManager", false)]
	[KeepInHeadlessMode(false)] 
	class LightManagerGameComponent : LightManagerComponent
	{
        /// <summary>
        /// Handles to shader-global material parameters, created and given default values in the
        /// constructor.
        /// </summary>
        public struct MaterialGlobalParameters
        {
            public IMaterialParameter SunColor;
            public IMaterialParameter SunDirection;
            public IMaterialParameter ShadowColor;

            public IMaterialParameter CloudShadowTexture;
            public IMaterialParameter CloudSpeed;
            public IMaterialParameter CloudTiling;
            public IMaterialParameter CloudShadowIntens;

            public IMaterialParameter AmbientColorA;
            public IMaterialParameter AmbientColorB;
            public IMaterialParameter AmbientColorB2;
            public IMaterialParameter AmbientColorC;
            public IMaterialParameter ColorAO;
            public IMaterialParameter LitAOStrength;
            public IMaterialParameter RotateAmbientSide;

            public IMaterialParameter FogLightColor;
            public IMaterialParameter FogNearFar;

            public IMaterialParameter RimLightColor;
            public IMaterialParameter RimLightIntensity;
            public IMaterialParameter RimLightSize;

            public IMaterialParameter HeightFogColor;
            public IMaterialParameter HeightFogStartEnd;
            public IMaterialParameter HeightFogTextureParams;
            public IMaterialParameter HeightFogTexture;
        }

        /// <summary>
        /// Static, so every construction of the manager re-registers every handle and resets the
        /// values to the defaults.
        /// </summary>
        public static MaterialGlobalParameters globalParameters;

        /// <summary>
        /// Order is meaningful: GetLastActiveLightRig takes the last rig whose Name lacks
        /// "unrooted", RegisterLightRig appends, and the ActiveLightRig setter moves a rig to the
        /// end.
        /// </summary>
        private List<LightRigGameComponent> lightRigs = new List<LightRigGameComponent>();
        /// <summary>
        /// Written by setupLightRigs from GetLastActiveLightRig, then read by getLights,
        /// updateGizmos and EnableLightRig.
        /// </summary>
        public GameObject currentlyActiveLightRig;
        /// <summary>
        /// Every registered light, including bakable lights and lights of inactive rigs; getLights
        /// filters this down to m_sceneLights.
        /// </summary>
        private List<LightGameComponent> worldLights = new List<LightGameComponent>();
        /// <summary>
        /// Fallback atmosphere light, placed in m_AtmosphereLights whenever no scene lights are
        /// selected; it is never added to worldLights.
        /// </summary>
        private AtmosphereLightGameComponent m_DefaultLight;
        /// <summary>
        /// Reused by ChangeMaterialLight to build the light-combination key without allocating a
        /// new builder for each mesh.
        /// </summary>
        private StringBuilder lightNameStringBuilder = new StringBuilder();
        private bool m_hideAllGizmos;
        private bool m_showActiveGizmos;
        private bool m_showUnactiveGizmos;
        private bool m_showOrphanGizmos;

        /// <summary>
        /// Obtained in OnCreate; while it is null, ChangeMaterialLight does nothing and the batch
        /// events are not subscribed.
        /// </summary>
        private StaticBatchingComponent staticBatching;
        /// <summary>
        /// The omni and box lists below are per-mesh scratch, refilled by
        /// UpdateLightMatricesForMesh and read by setValues and ChangeMaterialLight.
        /// </summary>
        private List<DirectionalLightGameComponent> m_directionalLights;
        private List<OmniLightGameComponent> m_omniLights;
        private List<OmniLightGameComponent> m_omniSpecLights;
        private List<BoxLightGameComponent> m_boxLights;
        private List<BoxLightGameComponent> m_boxFogLights;
        private List<AtmosphereLightGameComponent> m_AtmosphereLights;
        /// <summary>
        /// Candidate meshes handed to each light's UpdateMeshList; filled by SortMeshes (filtered
        /// by material) and AddMesh (unfiltered).
        /// </summary>
        private List<MeshComponent> m_culledMeshes;
        /// <summary>
        /// One Matrix4 per omni slot; slots without a light are reset to identity before each fill.
        /// </summary>
        private Matrix4[] m_omniArray;
        private Matrix4[] m_omniSpecArray;
        /// <summary>
        /// Flat float buffer holding BoxLightGameComponent.matrixSize floats per box light; unused
        /// floats are reset to zero.
        /// </summary>
        private float[] m_boxArray;
        private float[] m_boxFogArray;
        /// <summary>
        /// Slot capacities set in the constructor: 20/5/3/3 in the editor and 5/2/3/3 otherwise,
        /// for omni, specular omni, box and fog box.
        /// </summary>
        private int m_omniArrayMax;
        private int m_omniSpecArrayMax;
        private int m_boxArrayMax;
        private int m_boxFogArrayMax;
        /// <summary>
        /// Lights chosen for this frame by getLights; stays empty when no rig is active.
        /// </summary>
        public List<LightGameComponent> m_sceneLights;
        private bool m_dirty;
        /// <summary>
        /// True only inside StaticBatchingComponent_OnPreUpdateBatches; it empties the per-mesh
        /// light lists and keeps m_refreshLights set.
        /// </summary>
        private bool m_disableLights;
        /// <summary>
        /// Set whenever the selection is rebuilt, so that the next OnUpdate pass recomputes every
        /// light's mesh list and membership.
        /// </summary>
        private bool m_lightRigChanged;
        private bool m_isBaking;
        /// <summary>
        /// When set, OnUpdate drops all mesh-light links and cloned materials and treats every
        /// light's previous mesh list as empty.
        /// </summary>
        private bool m_refreshLights;
        /// <summary>
        /// Mesh to the lights affecting it, ordered by LightGameComponentOrderComparer with the
        /// light as both key and value; SortedList.Add throws if the same light is added twice.
        /// </summary>
        private Dictionary<MeshComponent, SortedList<LightGameComponent, LightGameComponent>> m_meshToLightsDict = new Dictionary<MeshComponent, SortedList<LightGameComponent, LightGameComponent>>();
        /// <summary>
        /// Light-combination key, then batch segment id, mapped to a cloned material; the clones
        /// are owned here and disposed in ClearLightsToMaterialsDict.
        /// </summary>
        private Dictionary<string, Dictionary<IntPtr, MaterialAndParameters>> m_lightsToMaterialsDict = new Dictionary<string, Dictionary<IntPtr, MaterialAndParameters>>();
        /// <summary>
        /// Scene node handle to mesh, so OnPostRender can map rendered nodes back to tracked
        /// meshes; filled alongside m_culledMeshes.
        /// </summary>
        private Dictionary<IntPtr, MeshComponent> m_sceneNodeToMeshComponentDict = new Dictionary<IntPtr, MeshComponent>(MoreRuntime.IntPtrEqualityComparer);
		
		/// <summary>
		/// Enables a rig exactly when its GameObject equals the argument and disables every other
		/// rig.
		/// </summary>
		private void EnableLightRig(GameObject lightRigGO)
		{
			foreach (LightRigGameComponent lr in lightRigs)
				lr.GameObject.Enabled = (lr.GameObject == lightRigGO);
		}

        /// <summary>
        /// Returns null when the list is empty or every rig's Name contains "unrooted"; otherwise
        /// the last qualifying rig wins.
        /// </summary>
        public GameObject GetLastActiveLightRig()
        {
            return lightRigs.Where(x => !x.Name.Contains("unrooted")).LastOrDefault()?.GameObject;
        }

        /// <summary>
        /// Getter follows list order, and the setter moves the matching rig to the end. With rigs
        /// [A, B, C], setting A gives [B, C, A], and the getter then returns A unless A's Name
        /// contains "unrooted". An unregistered value leaves the order unchanged but still marks
        /// the manager dirty.
        /// </summary>
        [Scriptable]
		[Browsable(false)]
        public GameObject ActiveLightRig
        {
            get { return GetLastActiveLightRig(); }
            set {
                // FindIndex returns -1 for a GameObject that belongs to no registered rig, which
                // skips the reorder.
                int index = lightRigs.FindIndex((LightRigGameComponent x) => x.GameObject == value);
                if (index >= 0)
                {
                    LightRigGameComponent x = lightRigs[index];
                    lightRigs.RemoveAt(index);
                    lightRigs.Add(x);
                }
                setDirty(true);
                // While the world is not running and the component exists, the change is applied
                // at once instead of waiting for the next update.
                if(World.IsRunning == false
                && Created){
                    ForceRefreshLights();
                    OnEditorUpdate();
                }
            }
        }
        /// <summary>
        /// Maps each rig's GameObject name to its path; ToDictionary throws ArgumentException if
        /// two rigs share a name.
        /// </summary>
        public Dictionary<string, string> LightRigNamesSource
        {
            get
            {
                return World.Root.AllComponents
                    .OfType<LightRigGameComponent>()
                    .ToDictionary(l => l.GameObject.Name, l => l.GameObject.Path);
            }
        }

        /// <summary>
        /// Hashes the given rig's lights together with every orphan light (one with no parent rig).
        /// Sorting by Path makes the result independent of registration order. A null rig yields
        /// HashSum.Default. The constructor hands this method to the vertex light baker.
        /// </summary>
        private HashSum GetLightHash(GameObject lightRig)
        {
            if (lightRig != null)
            {
                List<LightGameComponent> lights = worldLights.Where((LightGameComponent x) => x.GetParentLightRig()?.GameObject == lightRig).ToList();
                lights.AddRange(worldLights.Where((LightGameComponent x) => x.GetParentLightRig() == null));
                // Lights with a null Path sort first and two null paths compare equal, so
                // CompareTo is never called on null.
                lights.Sort((LightGameComponent x, LightGameComponent y) =>
                {
                    if (x.Path == null && y.Path == null)
                        return 0;
                    else if (x.Path == null)
                        return -1;
                    else if (y.Path == null)
                        return 1;
                    else
                        return x.Path.CompareTo(y.Path);
                });
                return HashSum.FromEnumerable(lights, (LightGameComponent l) => l.GetHash());
            }
            else
                return HashSum.Default;
        }
        /// <summary>
        /// When true, updateGizmos hides every light gizmo last, overriding the three per-category
        /// flags below.
        /// </summary>
        [Category("005.Display")]
        public bool HideAllLightsGizmos
        {
            get { return m_hideAllGizmos; }
            set { m_hideAllGizmos = value; }
        }
        /// <summary>
        /// Read by name through the EnabledIf attributes, so the per-category gizmo options are
        /// editable only while gizmos are not all hidden.
        /// </summary>
        bool m_showAllGizmos { get => !m_hideAllGizmos; }
        [EnabledIf("m_showAllGizmos")]
        [Category("005.Display")]
        public bool ShowActiveLightsGizmos
        {
            get { return m_showActiveGizmos; }
            set { m_showActiveGizmos = value; }
        }
        [Category("005.Display")]
        [EnabledIf("m_showAllGizmos")]
        public bool ShowUnactiveLightsGizmos
        {
            get { return m_showUnactiveGizmos; }
            set { m_showUnactiveGizmos = value; }
        }
        [EnabledIf("m_showAllGizmos")]
        [Category("005.Display")]
        public bool ShowOrphanLightsGizmos
        {
            get { return m_showOrphanGizmos; }
            set { m_showOrphanGizmos = value; }
        }

        /// <summary>
        /// Registers and initialises the global parameters, sizes the light arrays for editor or
        /// runtime, and sets the dirty and refresh flags so the first update rebuilds everything
        /// from scratch.
        /// </summary>
        public LightManagerGameComponent()
		{
			SetName("LightManager");

            globalParameters.SunColor = Material.AddGlobalParameter("SunColor", typeof(Color));
            globalParameters.SunDirection = Material.AddGlobalParameter("SunDirection", typeof(Vector3));
            globalParameters.ShadowColor = Material.AddGlobalParameter("ShadowColor", typeof(Vector3));

            globalParameters.CloudShadowTexture = Material.AddGlobalParameter("CloudShadowTexture", typeof(Texture2D));
            globalParameters.CloudSpeed = Material.AddGlobalParameter("CloudSpeed", typeof(Vector2));
            globalParameters.CloudTiling = Material.AddGlobalParameter("CloudTiling", typeof(Vector2));
            globalParameters.CloudShadowIntens = Material.AddGlobalParameter("CloudShadowIntens", typeof(float));

            globalParameters.AmbientColorA = Material.AddGlobalParameter("AmbientColorA", typeof(Color));
            globalParameters.AmbientColorB = Material.AddGlobalParameter("AmbientColorB", typeof(Color));
            globalParameters.AmbientColorB2 = Material.AddGlobalParameter("AmbientColorB2", typeof(Color));
            globalParameters.AmbientColorC = Material.AddGlobalParameter("AmbientColorC", typeof(Color));
            globalParameters.ColorAO = Material.AddGlobalParameter("ColorAO", typeof(Color));
            globalParameters.LitAOStrength = Material.AddGlobalParameter("LitAOStrength", typeof(float));
            globalParameters.RotateAmbientSide = Material.AddGlobalParameter("RotateAmbientSide", typeof(float));

            globalParameters.FogLightColor = Material.AddGlobalParameter("FogLightColor", typeof(Color));
            globalParameters.FogNearFar = Material.AddGlobalParameter("FogNearFar", typeof(Vector2));

            globalParameters.RimLightColor = Material.AddGlobalParameter("RimLightColor", typeof(Color));
            globalParameters.RimLightIntensity = Material.AddGlobalParameter("RimLightIntensity", typeof(float));
            globalParameters.RimLightSize = Material.AddGlobalParameter("RimLightSize", typeof(float));

            globalParameters.HeightFogColor = Material.AddGlobalParameter("HeightFogColor", typeof(Color));
            globalParameters.HeightFogStartEnd = Material.AddGlobalParameter("HeightFogStartEnd", typeof(Vector2));
            globalParameters.HeightFogTextureParams = Material.AddGlobalParameter("HeightFogTextureParams", typeof(Vector3));
            globalParameters.HeightFogTexture = Material.AddGlobalParameter("HeightFogTexture", typeof(Texture2D));

			// Starting values: black colours, sun direction pointing down the negative Y axis, no
			// cloud texture and unit cloud tiling.
			globalParameters.SunColor.SetValue(Color.Black);
            globalParameters.SunDirection.SetValue(new Vector3(0.0f, -1.0f, 0.0f));
            globalParameters.ShadowColor.SetValue(Color.Black.ToVector3());

            globalParameters.CloudShadowTexture.SetValue((Texture)null);
            globalParameters.CloudSpeed.SetValue(new Vector2(0.0f, 0.0f));
            globalParameters.CloudTiling.SetValue(new Vector2(1.0f, 1.0f));
            globalParameters.CloudShadowIntens.SetValue(1.0f);

            globalParameters.AmbientColorA.SetValue(Color.Black);
            globalParameters.AmbientColorB.SetValue(Color.Black);
            globalParameters.AmbientColorB2.SetValue(Color.Black);
            globalParameters.AmbientColorC.SetValue(Color.Black);
            globalParameters.ColorAO.SetValue(Color.Black);
            globalParameters.LitAOStrength.SetValue(0.75f);
            globalParameters.RotateAmbientSide.SetValue(0.0f);

            globalParameters.FogLightColor.SetValue(Color.Black);
            globalParameters.FogNearFar.SetValue(new Vector2(999999.0f, 999999.0f));

            globalParameters.RimLightColor.SetValue(Color.Black);
            globalParameters.RimLightIntensity.SetValue(0.0f);
            globalParameters.RimLightSize.SetValue(25f);

            globalParameters.HeightFogColor.SetValue(Color.Black);
            globalParameters.HeightFogStartEnd.SetValue(new Vector2(999999.0f, 999999.0f));
            globalParameters.HeightFogTextureParams.SetValue(new Vector3(1.0f, 1.0f, 1.0f));
            globalParameters.HeightFogTexture.SetValue((Texture)null);

            // Gizmos start hidden through m_hideAllGizmos even though each category flag is true,
            // so clearing only the hide flag shows them all.
            m_hideAllGizmos = true;
            m_showActiveGizmos = true;
            m_showUnactiveGizmos = true;
            m_showOrphanGizmos = true;


            m_sceneLights = new List<LightGameComponent>();

            // The editor gets larger slot counts for omni and specular omni lights; box capacities
            // are 3 in both cases.
            if (MainLoop.IsEditor)
            {
                m_omniArrayMax = 20;
                m_omniSpecArrayMax = 5;
                m_boxArrayMax = 3;
                m_boxFogArrayMax = 3;
            }
            else
            {
                m_omniArrayMax = 5;
                m_omniSpecArrayMax = 2;
                m_boxArrayMax = 3;
                m_boxFogArrayMax = 3;
            }

            // Sized once here. For example, with m_boxArrayMax 3 the box buffer holds 3 *
            // matrixSize floats.
            m_omniArray = new Matrix4[m_omniArrayMax];
            m_omniSpecArray = new Matrix4[m_omniSpecArrayMax];
            m_boxArray = new float[m_boxArrayMax * BoxLightGameComponent.matrixSize];
            m_boxFogArray = new float[m_boxFogArrayMax * BoxLightGameComponent.matrixSize];
            m_directionalLights = new List<DirectionalLightGameComponent>();
            m_omniLights = new List<OmniLightGameComponent>();
            m_omniSpecLights = new List<OmniLightGameComponent>();
            m_boxLights = new List<BoxLightGameComponent>();
            m_boxFogLights = new List<BoxLightGameComponent>();
            m_AtmosphereLights = new List<AtmosphereLightGameComponent>();
            m_culledMeshes = new List<MeshComponent>();

            m_DefaultLight = new AtmosphereLightGameComponent();

            setDirty(true);
            m_isBaking = false;
            m_refreshLights = true;
            m_disableLights = false;

            m_lightRigChanged = true;

            // Static hook, so the baker uses whichever manager instance was constructed last.
            VertexLightBakerComponent.GetGameLightHash = GetLightHash;
		}

		/// <summary>
		/// Subscribes to the static batching events, which are removed again in OnDestroy.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
            setDirty(true);

            staticBatching = World.GetStaticBatching();
            if (staticBatching != null)
            {
                staticBatching.OnPreUpdateBatches += StaticBatchingComponent_OnPreUpdateBatches;
                staticBatching.OnPreReloadBatch += ForceRefreshLights;
            }
        }

        /// <summary>
        /// Runs a full refresh pass with lights disabled, so each processed mesh gets zero light
        /// counts and batch segments fall back to a zero material. m_refreshLights stays true
        /// afterwards, because it is only cleared when lights are enabled, so the next normal
        /// update refreshes again.
        /// </summary>
        private void StaticBatchingComponent_OnPreUpdateBatches()
        {
            m_refreshLights = true;
            m_disableLights = true;
            OnUpdate();
            m_disableLights = false;
        }

        /// <summary>
        /// Drops mesh-light links and disposes cloned materials; the links are rebuilt in the same
        /// OnUpdate because the refresh flag empties every old mesh list.
        /// </summary>
        private void RefreshLights()
        {
            m_meshToLightsDict.Clear();
            ClearLightsToMaterialsDict();
        }

        /// <summary>
        /// Disposes every cached clone before clearing the map, since the map is the only owner
        /// shown for them.
        /// </summary>
        private void ClearLightsToMaterialsDict()
        {
            foreach(var lightDictGrp in m_lightsToMaterialsDict)
            {
                foreach(var materialPair in lightDictGrp.Value)
                {
                    materialPair.Value.material.Dispose();
                }
            }
            m_lightsToMaterialsDict.Clear();
        }

        /// <summary>
        /// Only sets a flag, and the work happens in the next OnUpdate; it is also the
        /// OnPreReloadBatch handler.
        /// </summary>
        private void ForceRefreshLights()
        {
            m_refreshLights = true;
        }

		/// <summary>
		/// Appended rigs go to the end, so a new rig becomes the active one on the next dirty pass
		/// unless its Name contains "unrooted".
		/// </summary>
		public void RegisterLightRig(LightRigGameComponent lightRig)
		{
            setDirty(true);
            lightRigs.Add(lightRig);
		}

        public void UnRegisterLightRig(LightRigGameComponent lightRig)
        {
            setDirty(true);
            lightRigs.Remove(lightRig);
        }

        /// <summary>
        /// A new light forces a full refresh as well as dirtying, so every mesh's light set is
        /// rebuilt.
        /// </summary>
        public void RegisterLight(LightGameComponent light)
        {
            setDirty(true);
            m_refreshLights = true;
            worldLights.Add(light);
        }

		/// <summary>
		/// For each mesh this light touched, removes it from that mesh's sorted list and re-applies
		/// material parameters and the batch material, then forgets the light.
		/// </summary>
		public void UnRegisterLight(LightGameComponent light)
		{
            setDirty(true);
            foreach (MeshComponent m in light.meshList)
            {
                if (m_meshToLightsDict.TryGetValue(m, out var lightList))
                {
                    lightList.Remove(light);

                    UpdateMaterialLightParams(m);
                    ChangeMaterialLight(m);
                }
            }
            worldLights.Remove(light);            
        }

		/// <summary>
		/// Ignored while the world runs; in the editor, a new mesh goes through the same material
		/// filter as CullMeshes.
		/// </summary>
		private void Scene_AnyComponentAdded(ComponentListItemArgs e)
		{
            if (World.IsRunning) return;

			if (e.Component is MeshComponent)
            {
                setDirty(true);
                SortMeshes((MeshComponent)e.Component);
            }				
		}

        /// <summary>
        /// Releases all tracking state, disposes cached clone materials and unsubscribes from
        /// static batching.
        /// </summary>
        protected override void OnDestroy()
        {
            m_sceneLights.Clear();
            m_directionalLights.Clear();
            m_omniLights.Clear();
            m_omniSpecLights.Clear();
            m_boxLights.Clear();
            m_boxFogLights.Clear();
            m_AtmosphereLights.Clear();
            m_meshToLightsDict.Clear();
            ClearLightsToMaterialsDict();
            m_culledMeshes.Clear();
            m_sceneNodeToMeshComponentDict.Clear();

            if (staticBatching != null)
            {
                staticBatching.OnPreUpdateBatches -= StaticBatchingComponent_OnPreUpdateBatches;
                staticBatching.OnPreReloadBatch -= ForceRefreshLights;
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed unless
        /// ENGINE_GAME_EDITABLE is defined. The active rig gets the active colour and flag, other
        /// rigs get the unactive flag, orphan lights get the orphan flag, and the hide-all flag
        /// overrides everything last.
        /// </summary>
        [Conditional("ENGINE_GAME_EDITABLE")]
        private void updateGizmos()
        {
            var lights = worldLights;
			foreach (LightRigGameComponent r in lightRigs)
			{
				if (currentlyActiveLightRig == r.GameObject)
				{
					r.SetGizmosColor(true);
					r.ShowLightGizmos = m_showActiveGizmos;
				}
				else{
					r.SetGizmosColor(false);
					r.ShowLightGizmos = m_showUnactiveGizmos;
                }
			}
            lights.Where((LightGameComponent x) => x.GetParentLightRig() == null).ForEach(l => l.ShowGizmo = m_showOrphanGizmos);

            if (m_hideAllGizmos)
            {
                lights.ForEach(l => l.ShowGizmo = false);
            }
        }

        public void updateRigMeshes()
        {
            if (currentlyActiveLightRig == null)
            {
            }
        }


        /// <summary>
        /// When dirty, rebuilds the candidate meshes and enables the rig chosen by the previous
        /// setupLightRigs before OnUpdate recomputes the selection.
        /// </summary>
        public override void OnEditorUpdate()
		{
            if (m_dirty)
            {
                CullMeshes();
                EnableLightRig(currentlyActiveLightRig);
            }
            OnUpdate();
        }

        /// <summary>
        /// Empties the per-type light lists; tracked meshes and cached materials are kept.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            ClearLightLists();
        }

        /// <summary>
        /// Builds the candidate mesh list when the game starts.
        /// </summary>
        public override void OnStart()
        {
            CullMeshes();
        }

        private void ClearLightLists()
        {
            m_directionalLights.Clear();
            m_omniLights.Clear();
            m_omniSpecLights.Clear();
            m_boxLights.Clear();
            m_boxFogLights.Clear();
            m_AtmosphereLights.Clear();
        }

        /// <summary>
        /// Adds a non-editor-only mesh if any material file name contains "Simple" or
        /// "TextureAnimated", or contains "Characters" with a technique containing "Menus".
        /// Returning on the first match adds a mesh with several matching materials only once per
        /// call.
        /// </summary>
        private void SortMeshes(MeshComponent mesh)
        {
			if (!mesh.GameObject.IsEditorOnly())
			{
				foreach (Material material in mesh.Materials)
				{
					string url = material.FileName;
					if (url.Contains("Simple") || url.Contains("TextureAnimated") || (url.Contains("Characters") && material.CurrentTechnique.Contains("Menus")))
					{
						m_culledMeshes.Add(mesh);                        
                        m_sceneNodeToMeshComponentDict[mesh.SceneNode] = mesh;
                        return;
					}
				}
			}
        }

		/// <summary>
		/// Unlike SortMeshes, this applies no material filter and no duplicate check; null and
		/// editor-only meshes are ignored.
		/// </summary>
		public void AddMesh(MeshComponent mesh)
		{
			if (mesh != null && !mesh.GameObject.IsEditorOnly())
            {
                setDirty(true);
                m_culledMeshes.Add(mesh);
                m_sceneNodeToMeshComponentDict[mesh.SceneNode] = mesh;
            }		
		}

		/// <summary>
		/// List.Remove drops only the first occurrence of the mesh.
		/// </summary>
		public void RemoveMesh(MeshComponent mesh)
		{
			if (mesh != null)
            {
                setDirty(true);
                m_culledMeshes.Remove(mesh);
                m_sceneNodeToMeshComponentDict.Remove(mesh.SceneNode);
            }
		}

		/// <summary>
		/// Rebuilds both mesh collections from every MeshComponent under the world root.
		/// </summary>
		public void CullMeshes()
		{          
            m_culledMeshes.Clear();
            m_sceneNodeToMeshComponentDict.Clear();
			foreach (MeshComponent mesh in World.Root.AllComponents.OfType<MeshComponent>())
				SortMeshes(mesh);
		}

        /// <summary>
        /// Stores each mesh's world transform as an extension. The first visit only records it, and
        /// later visits call OnMeshTransformed before recording a changed one. For example, a mesh
        /// moved from (0,0,0) to (1,0,0) is re-tested against the lights and then stored at
        /// (1,0,0).
        /// </summary>
        public void UpdateMeshes()
        {
            for (int i = 0; i < m_culledMeshes.Count; i++)
            {
                MeshComponent mesh = m_culledMeshes[i];
                if (!mesh.GameObject.IsDisposed())
                {
                    // The cast to object avoids the overloaded == operator, which calls lhs.Equals
                    // and would throw on a null left operand.
                    Transformation tr = mesh.GetExtension(Transformation.className) as Transformation;
                    if ((object)tr == null)
                    {
                        mesh.SetExtension(Transformation.className, new Transformation(mesh.GameObject.WorldPosition, mesh.GameObject.WorldRotation, mesh.GameObject.AppliedScale));
                    }
                    else
                    {
                        if (mesh.GameObject.WorldPosition != tr.Position || mesh.GameObject.WorldRotation != tr.Rotation || mesh.GameObject.AppliedScale != tr.Scale)
                        {
                            OnMeshTransformed(mesh);
                            tr.Position = mesh.GameObject.WorldPosition;
                            tr.Rotation = mesh.GameObject.WorldRotation;
                            tr.Scale = mesh.GameObject.AppliedScale;
                            mesh.SetExtension(Transformation.className, tr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For active, non-bakable scene lights, compares the current transform with the stored
        /// one; the first visit has no extension, so != returns true and the light is marked
        /// shape-dirty.
        /// </summary>
        public void UpdateLights()
        {
            // Update scene light
            List<LightGameComponent> lights = m_sceneLights;
            for (int i = 0; i < lights.Count; i++)
            {
                LightGameComponent light = lights[i];
                if (light.Active && !light.IsBakable)
                {
                    Transformation tr = new Transformation(light.GameObject.WorldPosition, light.GameObject.WorldRotation, light.GameObject.AppliedScale);
                    Transformation tr2 = light.GetExtension(Transformation.className) as Transformation;
                    if (tr != tr2)
                    {
                        light.isShapeDirty = true;
                        light.SetExtension(Transformation.className, tr);

                    }
                }
            }
        }
        /// <summary>
        /// Only consulted outside the editor, where it switches OnUpdate to the baked-lights path.
        /// </summary>
        public static bool DisableDynamicLighting = false;
        /// <summary>
        /// Selects and enables the active rig, resets every rig, and only then adds each light to
        /// its parent rig's ReferencedLights.
        /// </summary>
        private void setupLightRigs()
        {
            currentlyActiveLightRig = GetLastActiveLightRig();            
            EnableLightRig(currentlyActiveLightRig );
            lightRigs.ForEach(lr => lr.reset());
            worldLights.ForEach(l => {l.GetParentLightRig()?.ReferencedLights.Add(l); });
        }

        /// <summary>
        /// True when the main camera lies within the rig's auto-activation radius, comparing
        /// squared lengths. For example, distance 3 gives 9, which is below a squared radius of 16.
        /// With no main camera the lifted nullable comparison is false.
        /// </summary>
        private bool cmb(LightRigGameComponent r)
        {
            var cam = World.MainCamera;
            var dist = (cam?.GameObject.WorldPosition - r.GameObject.WorldPosition)?.LengthSq;
            var minDist = r.AutoActivateRadiusSq;
            return dist < minDist;
        }

        /// <summary>
        /// Keeps non-bakable lights that are orphans or belong to the active rig; if no rig is
        /// active the list stays cleared, so even orphan lights are left out.
        /// </summary>
        private void getLights()
        {
            m_sceneLights.Clear();

            var lights = worldLights.Where((LightGameComponent x) => (x.GetParentLightRig() == null || x.GetParentLightRig().GameObject == currentlyActiveLightRig) && !x.IsBakable).ToList();

            if (lights != null && currentlyActiveLightRig != null)
            {
                m_sceneLights = lights;
            }
        }

        /// <summary>
        /// Dirty if the manager's own flag is set or any rig reports Dirty.
        /// </summary>
        private bool isDirty()
        {
            return m_dirty || lightRigs.Any(lr => lr.Dirty);
        }

        public void setDirty(bool dirty)
        {
            m_dirty = dirty;
        }

        public void setIsBaking(bool baking)
        {
            m_isBaking = baking;
        }

        /// <summary>
        /// Two modes: outside the editor with dynamic lighting disabled, only a dirty pass runs and
        /// prepares one directional and one atmosphere light for the "BakedLights" technique map.
        /// Otherwise the full per-mesh dynamic path runs every call.
        /// </summary>
        public override void OnUpdate()
        {
            if (!MainLoop.IsEditor && DisableDynamicLighting)
            {
                if (m_dirty)
                {
                    setupLightRigs();
                    getLights();
                    // With no scene lights, the lists are emptied and the default atmosphere light
                    // stands in.
                    if (m_sceneLights.Count != 0)
                    {
                        m_directionalLights = m_sceneLights.OfType<DirectionalLightGameComponent>().Where((DirectionalLightGameComponent x) => x.Active).ToList();
                        m_AtmosphereLights = m_sceneLights.OfType<AtmosphereLightGameComponent>().Where((AtmosphereLightGameComponent x) => x.Active).ToList();
                    }
                    else
                    {
                        ClearLightLists();
                        m_AtmosphereLights.Add(m_DefaultLight);
                    }
                    // Only the first directional light and the first atmosphere light are
                    // prepared.
                    m_directionalLights.FirstOrDefault()?.PrepareParameters();
                    m_AtmosphereLights.FirstOrDefault()?.PrepareParameters();
                    World.GetTechniqueMapManager().Current = "BakedLights";
                    m_dirty = false;
                }
            }
            else
            {
                // Clearing happens before the light loop so the loop repopulates the links from
                // empty old mesh lists.
                if (m_refreshLights) RefreshLights();

                // Holds the previous selection when the rig set changes, so lights leaving the
                // selection are still visited by the loop below.
                List<LightGameComponent> lightsToRemove = new List<LightGameComponent>();

                // The last rig in list order whose radius contains the camera is activated if it
                // is not already the active one.
                LightRigGameComponent autoActivatedLightRig = lightRigs.LastOrDefault(cmb);

                if (autoActivatedLightRig != null && autoActivatedLightRig.GameObject != ActiveLightRig)
                {
                    autoActivatedLightRig.SetActive();
                }

                // On a rebuild, m_lightRigChanged makes every visited light recompute its mesh
                // list.
                if (isDirty())
                {
                    lightsToRemove.AddRange(m_sceneLights);
                    setupLightRigs();
                    getLights();
                    updateRigMeshes();
                    m_dirty = false;
                    m_lightRigChanged = true;
                }

                UpdateLights();
                // Meshes collected here are re-evaluated below; a mesh can end up in both sets.
                HashSet<MeshComponent> lightGainedMeshesSet = new HashSet<MeshComponent>();
                HashSet<MeshComponent> lightLostMeshesSet = new HashSet<MeshComponent>();
                foreach (LightGameComponent light in m_sceneLights.Union(lightsToRemove))
                {
                    // Copied before UpdateMeshList runs; on refresh it is empty, so every current
                    // mesh counts as newly affected and is re-linked into the cleared dictionary.
                    List<MeshComponent> oldMeshList = m_refreshLights ? new List<MeshComponent>() : new List<MeshComponent>(light.meshList);
                    // A properties-only change recomputes parameters and the mesh list, but
                    // dictionary membership changes only in the next block.
                    if (light.isShapeDirty || light.isPropertiesDirty || m_refreshLights || m_lightRigChanged)
                    {
                        light.PrepareParameters();
                        light.UpdateMeshList(m_culledMeshes);
                        lightGainedMeshesSet.UnionWith(light.meshList);
                        lightLostMeshesSet.UnionWith(light.meshList);
                    }
                    // Membership diff. With old meshes {M1, M2} and new meshes {M2, M3}, M1 is
                    // unlinked and M3 linked, and the sets end as gained {M2} and lost {M1, M2,
                    // M3}.
                    if (light.isShapeDirty || m_refreshLights || m_lightRigChanged)
                    {
                        // Except is evaluated lazily in the loops, after UpdateMeshList has
                        // already produced the new list.
                        var meshesNoLongerAffected = oldMeshList.Except(light.meshList);
                        var newMeshAffected = light.meshList.Except(oldMeshList);
                        foreach (MeshComponent mesh in meshesNoLongerAffected)
                        {
                            if (m_meshToLightsDict.TryGetValue(mesh, out var lightList))
                            {
                                lightList.Remove(light);
                            }
                            lightLostMeshesSet.Add(mesh);
                            lightGainedMeshesSet.Remove(mesh);
                        }

                        // SortedList.Add throws if this light is already linked to the mesh.
                        foreach (MeshComponent mesh in newMeshAffected)
                        {
                            SortedList<LightGameComponent, LightGameComponent> lightList;
                            if (m_meshToLightsDict.TryGetValue(mesh, out lightList))
                            {
                                lightList.Add(light, light);
                            }
                            else
                            {
                                lightList = new SortedList<LightGameComponent, LightGameComponent>(new LightGameComponent.LightGameComponentOrderComparer());
                                lightList.Add(light, light);
                                m_meshToLightsDict[mesh] = lightList;
                            }
                            lightLostMeshesSet.Add(mesh);
                            lightGainedMeshesSet.Remove(mesh);
                        }

                        // The shape flag is cleared only after membership is resynced; the
                        // properties flag is cleared below in either case.
                        light.isShapeDirty = false;
                    }
                    if (light.isPropertiesDirty) light.isPropertiesDirty = false;
                }

                // The refresh flag survives a lights-disabled pass so the following normal pass
                // rebuilds again.
                if (m_refreshLights && !m_disableLights) m_refreshLights = false;
                if (m_lightRigChanged) m_lightRigChanged = false;

                // The order matters: matrices fill the scratch lists and arrays, parameters copy
                // them into the mesh's materials, and the batch material is chosen from the same
                // lists.
                foreach (MeshComponent tmpMesh in lightGainedMeshesSet)
                {
                    UpdateLightMatricesForMesh(tmpMesh);
                    UpdateMaterialLightParams(tmpMesh);
                    ChangeMaterialLight(tmpMesh);
                }
                foreach (MeshComponent tmpMesh in lightLostMeshesSet)
                {
                    UpdateLightMatricesForMesh(tmpMesh);
                    UpdateMaterialLightParams(tmpMesh);
                    ChangeMaterialLight(tmpMesh);
                }

                if (m_sceneLights.Count != 0)
                {
                    m_directionalLights = m_sceneLights.OfType<DirectionalLightGameComponent>().Where((DirectionalLightGameComponent x) => x.Active).ToList();
                    m_AtmosphereLights = m_sceneLights.OfType<AtmosphereLightGameComponent>().Where((AtmosphereLightGameComponent x) => x.Active).ToList();
                }
                else
                {
                    ClearLightLists();
                    m_AtmosphereLights.Add(m_DefaultLight);
                }
            }
        }

        /// <summary>
        /// Meshes with no dictionary entry leave the scratch state untouched. Otherwise the mesh's
        /// lights, in comparer order, are split by type and flag, the arrays are reset, and the
        /// first lights up to each capacity are copied. For example, seven omni lights with a
        /// capacity of 5 fill slots 0 to 4.
        /// </summary>
        private void UpdateLightMatricesForMesh(MeshComponent mesh)
        {
            if (m_meshToLightsDict.TryGetValue(mesh, out var lightList))
            {
                if (!m_disableLights)
                {
                    m_omniSpecLights.Clear();
                    m_omniLights.Clear();
                    m_boxFogLights.Clear();
                    m_boxLights.Clear();
                    for (int i = 0; i < lightList.Count; ++i)
                    {
                        var light = lightList.Values.ElementAt(i);
                        if (light is OmniLightGameComponent)
                        {
                            var omniLight = light as OmniLightGameComponent;
                            if (omniLight.UseSpecular)
                            {
                                m_omniSpecLights.Add(omniLight);
                            }
                            else
                            {
                                m_omniLights.Add(omniLight);
                            }
                        }
                        else if (light is BoxLightGameComponent)
                        {
                            var boxLight = light as BoxLightGameComponent;
                            if (boxLight.UseFog)
                            {
                                m_boxFogLights.Add(boxLight);
                            }
                            else
                            {
                                m_boxLights.Add(boxLight);
                            }
                        }
                    }
                    if (m_omniLights.Count > m_omniArrayMax
                            || m_omniSpecLights.Count > m_omniSpecArrayMax
                            || m_boxLights.Count > m_boxArrayMax
                            || m_boxFogLights.Count > m_boxFogArrayMax)
                    {
                    }
                }
                else
                {
                    m_omniLights.Clear();
                    m_omniSpecLights.Clear();
                    m_boxLights.Clear();
                    m_boxFogLights.Clear();
                }

                // Reset first so slots beyond this mesh's light count do not keep the previous
                // mesh's data.
                for (int i = 0; i < m_omniArrayMax; i++) m_omniArray[i] = Matrix4.Identity;
                for (int i = 0; i < m_omniSpecArrayMax; i++) m_omniSpecArray[i] = Matrix4.Identity;
                for (int i = 0; i < (m_boxArrayMax * BoxLightGameComponent.matrixSize); i++) m_boxArray[i] = 0f;
                for (int i = 0; i < (m_boxFogArrayMax * BoxLightGameComponent.matrixSize); i++) m_boxFogArray[i] = 0f;
                ToMatrixArray(m_omniLights, m_omniArray, m_omniArrayMax);
                ToMatrixArray(m_omniSpecLights, m_omniSpecArray, m_omniSpecArrayMax);
                ToMatrixArray(m_boxLights, m_boxArray, m_boxArrayMax);
                ToMatrixArray(m_boxFogLights, m_boxFogArray, m_boxFogArrayMax);
            }
        }

        /// <summary>
        /// Same packing as the per-mesh version, but built from all active scene lights instead of
        /// one mesh's linked lights.
        /// </summary>
        public void UpdateLightMatricesForDeferred()
        {
            if (!m_disableLights)
            {
                m_omniLights = m_sceneLights.OfType<OmniLightGameComponent>().Where((OmniLightGameComponent x) => !x.UseSpecular && x.Active).ToList();
                m_omniSpecLights = m_sceneLights.OfType<OmniLightGameComponent>().Where((OmniLightGameComponent x) => x.UseSpecular && x.Active).ToList();
                m_boxLights = m_sceneLights.OfType<BoxLightGameComponent>().Where((BoxLightGameComponent x) => !x.UseFog && x.Active).ToList();
                m_boxFogLights = m_sceneLights.OfType<BoxLightGameComponent>().Where((BoxLightGameComponent x) => x.UseFog && x.Active).ToList();

                if (m_omniLights.Count > m_omniArrayMax
                        || m_omniSpecLights.Count > m_omniSpecArrayMax
                        || m_boxLights.Count > m_boxArrayMax
                        || m_boxFogLights.Count > m_boxFogArrayMax)
                {
                }
            }
            else
            {
                m_omniLights.Clear();
                m_omniSpecLights.Clear();
                m_boxLights.Clear();
                m_boxFogLights.Clear();
            }

            for (int i = 0; i < m_omniArrayMax; i++) m_omniArray[i] = Matrix4.Identity;
            for (int i = 0; i < m_omniSpecArrayMax; i++) m_omniSpecArray[i] = Matrix4.Identity;
            for (int i = 0; i < (m_boxArrayMax * BoxLightGameComponent.matrixSize); i++) m_boxArray[i] = 0f;
            for (int i = 0; i < (m_boxFogArrayMax * BoxLightGameComponent.matrixSize); i++) m_boxFogArray[i] = 0f;
            ToMatrixArray(m_omniLights, m_omniArray, m_omniArrayMax);
            ToMatrixArray(m_omniSpecLights, m_omniSpecArray, m_omniSpecArrayMax);
            ToMatrixArray(m_boxLights, m_boxArray, m_boxArrayMax);
            ToMatrixArray(m_boxFogLights, m_boxFogArray, m_boxFogArrayMax);
        }

        /// <summary>
        /// Skips disposed objects; in the editor it pulses the transform scene node dirty, then
        /// writes the current arrays into each of the mesh's own materials by parameter name.
        /// </summary>
        private void UpdateMaterialLightParams(MeshComponent mesh)
        {
            if (!mesh.GameObject.IsDisposed())
            {
                if (MainLoop.IsEditor) mesh.SetTransformSceneNodePulseDirty(true);

                foreach (Material mat in mesh.Materials)
                {
                    setValues(mat);
                }
            }
        }

        /// <summary>
        /// For a statically batched mesh, builds a key from the OrderStr of the scratch lights in
        /// omni, specular, box and fog order. An omni light with OrderStr "1" and a box light with
        /// OrderStr "4" give "14". An empty key resets each segment to a zero material; otherwise
        /// each segment gets a clone cached per key and segment id.
        /// </summary>
        private void ChangeMaterialLight(MeshComponent mesh)
        {
            if (staticBatching != null)
            {
                lightNameStringBuilder.Clear();
                for (int i = 0; i < m_omniLights.Count; ++i)
                    lightNameStringBuilder.Append(m_omniLights[i].OrderStr);
                for (int i = 0; i < m_omniSpecLights.Count; ++i)
                    lightNameStringBuilder.Append(m_omniSpecLights[i].OrderStr);
                for (int i = 0; i < m_boxLights.Count; ++i)
                    lightNameStringBuilder.Append(m_boxLights[i].OrderStr);
                for (int i = 0; i < m_boxFogLights.Count; ++i)
                    lightNameStringBuilder.Append(m_boxFogLights[i].OrderStr);
                var lightName = lightNameStringBuilder.ToString();

                // A null result means the mesh is not in a static batch, so its segments are left
                // alone.
                var segmentInfos = staticBatching.GetSegmentInfos(mesh);
                
                if(segmentInfos != null)
                {
                    int batchSceneNodeIdx = segmentInfos.BatchSceneNodeIdx;
                    HashSet<MaterialAndParameters> materials = new HashSet<MaterialAndParameters>();
                    for (int i = 0; i < segmentInfos.SegmentHandles.Length; ++i)
                    {                    
                        int segmentHandle = segmentInfos.SegmentHandles[i];
                        if (String.IsNullOrEmpty(lightName))
                        {
                            staticBatching.SetSegmentMaterial(batchSceneNodeIdx, segmentHandle, IntPtr.Zero, IntPtr.Zero);
                        }
                        else
                        {
                            Dictionary<IntPtr, MaterialAndParameters> lightDict;
                            MaterialAndParameters material;
                            IntPtr originalMaterial;
                            unsafe { originalMaterial = new IntPtr(); IntPtr renderVisitor = new IntPtr();
                            // Segment batch plus scene node index shifted left 16; for example,
                            // batch 5 in scene node 2 gives 5 + 131072 = 131077.
                            IntPtr uniqueId = new IntPtr(staticBatching.GetSegmentBatch(batchSceneNodeIdx, segmentHandle) + (batchSceneNodeIdx << 16));
                            // A clone is made only on the first use of this key and segment id;
                            // later calls reuse it.
                            if (m_lightsToMaterialsDict.TryGetValue(lightName, out lightDict))
                            {
                                
                                if (!lightDict.TryGetValue(uniqueId, out material))
                                {
                                    // The native call writes the original material handle and
                                    // render visitor through pointers to these locals, which is
                                    // why the block is unsafe.
                                    staticBatching.GetBatchMaterial(batchSceneNodeIdx, segmentHandle, new IntPtr(&originalMaterial), new IntPtr(&renderVisitor));
                                    material = MaterialAndParameters.Create(Material.FromHandle(originalMaterial).Clone(true));
                                    lightDict[uniqueId] = material;
                                }
                            }
                            else
                            {
                                staticBatching.GetBatchMaterial(batchSceneNodeIdx, segmentHandle, new IntPtr(&originalMaterial), new IntPtr(&renderVisitor));
                                material = MaterialAndParameters.Create(Material.FromHandle(originalMaterial).Clone(true));
                                lightDict = new Dictionary<IntPtr, MaterialAndParameters>(MoreRuntime.IntPtrEqualityComparer);
                                lightDict[uniqueId] = material;
                                m_lightsToMaterialsDict[lightName] = lightDict;
                            }

                            staticBatching.SetSegmentMaterial(batchSceneNodeIdx, segmentHandle, material.material.Handle, renderVisitor);
                            materials.Add(material);
                        }         
                        }
                    }
                    // The HashSet keeps one entry per material, so each distinct clone gets its
                    // parameters written once.
                    foreach(MaterialAndParameters material in materials)
                    {
                        setValues(material);
                    }
                    materials.Clear();
                }

            }
        }

        /// <summary>
        /// Caches a cloned material's light parameter handles so updates skip name lookups;
        /// equality and hash use only the material.
        /// </summary>
        struct MaterialAndParameters
        {
            public Material material;
            public IMaterialParameter omniLightMatrices;
            public IMaterialParameter omniLightMatricesSize;
            public IMaterialParameter omniSpecLightMatrices;
            public IMaterialParameter omniSpecLightMatricesSize;
            public IMaterialParameter boxLightMatrices;
            public IMaterialParameter boxLightMatricesSize;
            public IMaterialParameter boxFogLightMatrices;
            public IMaterialParameter boxFogLightMatricesSize;

            public override bool Equals(object obj)
            {
                if (!(obj is MaterialAndParameters)) return false;
                else
                    return (this.material).Equals(((MaterialAndParameters)obj).material);
            }
            public override int GetHashCode()
            {
                return material.GetHashCode();
            }
            public static MaterialAndParameters Create(Material material)
            {
                return new MaterialAndParameters
                {
                    material = material,
                    omniLightMatrices = material.GetParameter("omniLightMatrices"),
                    omniLightMatricesSize = material.GetParameter("omniLightMatricesSize"),
                    omniSpecLightMatrices = material.GetParameter("omniSpecLightMatrices"),
                    omniSpecLightMatricesSize = material.GetParameter("omniSpecLightMatricesSize"),
                    boxLightMatrices = material.GetParameter("boxLightMatrices"),
                    boxLightMatricesSize = material.GetParameter("boxLightMatricesSize"),
                    boxFogLightMatrices = material.GetParameter("boxFogLightMatrices"),
                    boxFogLightMatricesSize = material.GetParameter("boxFogLightMatricesSize"),
                };
            }
        }
        
        /// <summary>
        /// Asks for the render list node count, fills an array of that size with the rendered scene
        /// nodes, and re-tests any tracked mesh whose transform scene node is dirty; untracked
        /// nodes are skipped.
        /// </summary>
        public override unsafe void OnPostRender(RenderInfo renderInfo)
        {         
            int scenenNodeCount = 0;
            World.GetRenderListsSceneNodesCount(new IntPtr(&scenenNodeCount));

            IntPtr[] sceneNodes = new IntPtr[scenenNodeCount];
            // The array is wrapped for the native call that fills it and released when the using
            // block ends.
            using (var sceneNodesPointer = new PinnedPointer(sceneNodes))
            {
                World.GetRenderListsSceneNodes((IntPtr)sceneNodesPointer);
                for (int i = 0; i < scenenNodeCount; i++)
                {
                    MeshComponent mesh = null;
                    if (m_sceneNodeToMeshComponentDict.TryGetValue(sceneNodes[i], out mesh))
                    {
                        if (mesh.GetTransformSceneNodeDirty())
                        {
                            OnMeshTransformed(mesh);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests every scene light against the mesh, then diffs the result with the stored list.
        /// For example, old {L1, L2} and new {L2, L3} give new {L3} and lost {L1}. It then updates
        /// each light's meshList and, if any link changed, refreshes the mesh's matrices,
        /// parameters and batch material.
        /// </summary>
        private void OnMeshTransformed(MeshComponent mesh)
        {
            // The initial capacity is half the scene light count by integer division, for example
            // 5 for 10 lights; the list grows if needed.
            SortedList<LightGameComponent, LightGameComponent> lightList = new SortedList<LightGameComponent, LightGameComponent>(m_sceneLights.Count / 2, new LightGameComponent.LightGameComponentOrderComparer());
            for (int i = 0; i < m_sceneLights.Count; i++)
            {
                if (m_sceneLights[i].IntersectMesh(mesh))
                {
                    lightList.Add(m_sceneLights[i], m_sceneLights[i]);
                }
            }

            List<LightGameComponent> newLights, lostLights;
            SortedList<LightGameComponent, LightGameComponent> oldLightList;
            if (m_meshToLightsDict.TryGetValue(mesh, out oldLightList))
            {
                newLights = lightList.Values.Except(oldLightList.Values).ToList();
                lostLights = oldLightList.Values.Except(lightList.Values).ToList();
                m_meshToLightsDict[mesh] = lightList;
            }
            else
            {
                // With no stored entry, every intersecting light counts as new and none as lost.
                newLights = lightList.Values.ToList();
                oldLightList = lightList;
                m_meshToLightsDict[mesh] = lightList;
                lostLights = new List<LightGameComponent>();
            }

            bool lightConnectionChanged = false;
            foreach (LightGameComponent l in newLights)
            {
                // Guards against adding the mesh twice; a lost light always counts as a change.
                if(!l.meshList.Contains(mesh))
                {
                    l.meshList.Add(mesh);
                    lightConnectionChanged = true;
                }
            }
            foreach (LightGameComponent l in lostLights)
            {
                l.meshList.Remove(mesh);
                lightConnectionChanged = true;
            }

            if (lightConnectionChanged)
            {
                UpdateLightMatricesForMesh(mesh);
                UpdateMaterialLightParams(mesh);
                ChangeMaterialLight(mesh);
            }
        }

        /// <summary>
        /// Looks each parameter up by name on every call.
        /// </summary>
        public void setValues(Material m)
        {
            m.GetParameter("omniLightMatrices").SetValue(m_omniArray);
            m.GetParameter("omniLightMatricesSize").SetValue(m_omniLights.Count);
            m.GetParameter("omniSpecLightMatrices").SetValue(m_omniSpecArray);
            m.GetParameter("omniSpecLightMatricesSize").SetValue(m_omniSpecLights.Count);
            m.GetParameter("boxLightMatrices").SetValue(m_boxArray);
            m.GetParameter("boxLightMatricesSize").SetValue(m_boxLights.Count);
            m.GetParameter("boxFogLightMatrices").SetValue(m_boxFogArray);
            m.GetParameter("boxFogLightMatricesSize").SetValue(m_boxFogLights.Count);
        }

        /// <summary>
        /// Same writes as the public overload, using the handles cached in
        /// MaterialAndParameters.Create.
        /// </summary>
        private void setValues(MaterialAndParameters m)
        {
            m.omniLightMatrices.SetValue(m_omniArray);
            m.omniLightMatricesSize.SetValue(m_omniLights.Count);
            m.omniSpecLightMatrices.SetValue(m_omniSpecArray);
            m.omniSpecLightMatricesSize.SetValue(m_omniSpecLights.Count);
            m.boxLightMatrices.SetValue(m_boxArray);
            m.boxLightMatricesSize.SetValue(m_boxLights.Count);
            m.boxFogLightMatrices.SetValue(m_boxFogArray);
            m.boxFogLightMatricesSize.SetValue(m_boxFogLights.Count);
        }
        
        /// <summary>
        /// Transform snapshot stored as an extension under className, compared by value on
        /// position, rotation and scale.
        /// </summary>
        private class Transformation
        {
            public static string className = "Transformation";

            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;

            public Transformation(Vector3 position, Quaternion rotation, Vector3 scale)
            {
                Position = position;
                Rotation = rotation;
                Scale = scale;
            }
            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is Transformation)) return false;
                return Equals((Transformation)obj);
            }

            public bool Equals(Transformation p)
            {
                if ((object)p == null)
                {
                    return false;
                }

                return Position == p.Position && Rotation == p.Rotation && Scale == p.Scale;
            }

            /// <summary>
            /// Both operators call lhs.Equals, so the left operand must not be null; a null right
            /// operand makes == false and != true.
            /// </summary>
            public static bool operator ==(Transformation lhs, Transformation rhs) => lhs.Equals(rhs);
            public static bool operator !=(Transformation lhs, Transformation rhs) => !lhs.Equals(rhs);
            public override int GetHashCode()
            {
                // Summed component hashes, so equal snapshots hash equally.
                return Position.GetHashCode() + Rotation.GetHashCode() + Scale.GetHashCode();
            }
        }

        /// <summary>
        /// Copies min(max, count) box lights, since mat.Length is max * matrixSize floats and never
        /// the smaller bound; light i fills floats i * matrixSize through i * matrixSize +
        /// matrixSize - 1.
        /// </summary>
        private void ToMatrixArray(List<BoxLightGameComponent> lights, float[] mat, int max)
        {
            int lightcount = GameMath.Min(GameMath.Min(max, lights.Count), mat.Length);
            for (int i = 0; i < lightcount; ++i)
            {
                for (int j = 0; j < BoxLightGameComponent.matrixSize; ++j)
                {
                    mat[(i * BoxLightGameComponent.matrixSize) + j] = lights[i].matrix[j];
                }
            }
        }
        /// <summary>
        /// One matrix per slot for the first min(max, count, array length) lights; later lights are
        /// dropped.
        /// </summary>
        private void ToMatrixArray(List<OmniLightGameComponent> lights, Matrix4[] mat, int max)
        {
            int lightcount = GameMath.Min(GameMath.Min(max, lights.Count), mat.Length);
            for (int i = 0; i < lightcount; ++i)
            {
                mat[i] = lights[i].matrix;
            }
        }
	}

}
