/*
 * Loads baked per-vertex colours for statically batched geometry from one .vcbin file per batch;
 * each file name combines the static geometry file with the active light rig. Loading runs from
 * the Load verb and, between OnStart and OnStop, after every static batch reload. The component
 * also publishes MaxLightIntensity as the global material parameter maxLightIntensity. It turns on
 * the second vertex colour stream while instances exist, and it offers the scene's cinematic clips
 * to the editor as a choice list.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using glitch.scene;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Game
{
    [Component("Lighting/Vertex Light Baker", false)]
    public class VertexLightBakerComponent : Component, IBakeable
    {
        /// <summary>
        /// This must equal the first int32 of each file. On a mismatch, LoadVertexColors returns at
        /// once, so the remaining batches stay unloaded as well.
        /// </summary>
        private static readonly int FileVersion = 2;

        /// <summary>
        /// Holds the objects that SetAllGameObjectsEnable switched on, so
        /// RestoreGameObjectsEnableState can switch exactly those back off.
        /// </summary>
        private List<GameObject> GameObjectsToDisable = new List<GameObject>();

        /// <summary>
        /// Counts instances built but not yet finalized. Interlocked is used because finalizers run
        /// on the garbage collector's own thread.
        /// </summary>
        private static int s_liveInstances = 0;

        private float m_maxLightIntensity;

        public static Func<GameObject, HashSum> GetGameLightHash = null;

        private bool useBaseFileName = false;

        /// <summary>
        /// Starts equal to the "None" entry that CinematicClips adds.
        /// </summary>
        private CinClip currentBakingClip = new CinClip(null, "");
        /// <summary>
        /// Pairs a cinematic component with the name of one of its clips.
        /// </summary>
        public struct CinClip
        {
            public CinematicComponent Cin;
            public string Clip;

            public CinClip(CinematicComponent cin, string clip)
            {
                Cin = cin;
                Clip = clip;
            }
        }
        public VertexLightBakerComponent()
        {
            // The constructor turns on the second vertex colour stream globally and the finalizer
            // of the last live instance turns it off, so the setting lasts while any instance is alive.
            Interlocked.Increment(ref s_liveInstances);
            ColladaFactory.SetNeedVertexColor1Stream(true);
            if (MainLoop.IsEditor) ColladaFactory.SetCustomHardwareTransformFeedbackeffect("TransformSceneNode.bdae");
        }

        /// <summary>
        /// This runs when garbage collection finalizes the object, not when the component is
        /// destroyed, so the stream stays on until the last instance has been collected.
        /// </summary>
        ~VertexLightBakerComponent()
        {
            if (Interlocked.Decrement(ref s_liveInstances) == 0)
                ColladaFactory.SetNeedVertexColor1Stream(false);
        }

        protected override void OnCreate()
        {
            // Sends the current MaxLightIntensity to materials with the same call the property
            // setter makes, so a value set before creation still takes effect.
            Material.AddGlobalParameter("maxLightIntensity", typeof(float)).SetValue(MaxLightIntensity);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (World.GetStaticBatching() != null)
            {
                // OnStop removes this same handler, so each start and stop pair adds and removes
                // one subscription. If the world has no static batching at start, no handler is
                // added.
                World.GetStaticBatching().OnPostReloadBatch += InitMeshVertexColor;
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            if (World.GetStaticBatching() != null)
            {
                World.GetStaticBatching().OnPostReloadBatch -= InitMeshVertexColor;
            }
        }

        /// <summary>
        /// Refills the rebuilt batches from their files after each reload, but only while a light
        /// rig is active.
        /// </summary>
        private void InitMeshVertexColor()
        {
            if (ActiveLightRig != null)
            {
                LoadVertexColors();
            }
        }

        [Verb("Save")]
        public void Bake()
        {
        }

        /// <summary>
        /// Builds one path per batch index. For example, a static geometry path "/lv/a.geo", a rig
        /// path "Root/Rigs/Day" and i=2 give "/lv/a.geo_Day_2.vcbin". It returns an empty string
        /// when either batching or the rig is missing.
        /// </summary>
        private string GetSaveFilePath(int i)
        {
            if (World.GetStaticBatching() != null && ActiveLightRig != null)
                return $"{World.GetStaticBatching().StaticGeoFilePath.GetAbsolutePath()}_{ActiveLightRig.Path.Split('/').Last()}_{i}.vcbin";
            else
                return "";
        }

        public void Save()
        {
        }

        [Verb("Load")]
        public void Load()
        {
            // Lets the editor trigger the same load that runs after a batch reload.
            if (ActiveLightRig != null)
            {
                LoadVertexColors();
            }
        }

        public void SaveVertexColors()
        {
        }

        /// <summary>
        /// Each batch index is read from its own file, and a batch whose file does not exist is
        /// skipped. The layout is an int32 version, an int32 hash, an int32 byte count, and then
        /// that many bytes handed to SetAllVertexColors for the batch.
        /// </summary>
        public void LoadVertexColors()
        {
            if (World.GetStaticBatching() != null && ActiveLightRig != null)
            {
                for (int i = 0; i < World.GetStaticBatching().GetBatchSceneNodesCount(); i++)
                {
                    string path = GetSaveFilePath(i);
                    if (GlfStream.Exists(path))
                    {
                        try
                        {
                            using (AssetStream fs = AssetStream.OpenRead(path, false))
                            {
                                using (BinaryReader reader = new BinaryReader(fs))
                                {
                                    if (FileVersion != reader.ReadInt32())
                                    {
                                        return;
                                    }

                                    // The hash is read only so that the reader moves on to the
                                    // count.
                                    int hashResult = reader.ReadInt32();

                                    int count = reader.ReadInt32();
                                    byte[] array = new byte[count];
                                    reader.Read(array, 0, count);
                                    World.GetStaticBatching().SetAllVertexColors(i, array);
                                }
                            }
                        }
                        finally
                        {
                        }
                    }
                }
            }
        }

        public bool UseBaseFileName
        {
            get { return useBaseFileName; }
            set
            {
                if (useBaseFileName != value)
                {
                    useBaseFileName = value;
                }
            }
        }
        /// <summary>
        /// Recursively switches on every disabled object in the subtree and records each one before
        /// changing it. The loop walks a copied list of the children. Objects already enabled are
        /// not recorded, so a second call before restoring adds no duplicates.
        /// </summary>
        void SetAllGameObjectsEnable(GameObject obj)
        {
            if (!obj.Enabled)
            {
                GameObjectsToDisable.Add(obj);
                obj.Enabled = true;
            }


            foreach (var child in obj.Children.ToList())
            {
                SetAllGameObjectsEnable(child);
            }
        }

        /// <summary>
        /// Only the recorded objects are switched off again, so objects that were enabled
        /// beforehand stay enabled. Clearing the list makes the next SetAllGameObjectsEnable start
        /// fresh.
        /// </summary>
        void RestoreGameObjectsEnableState()
        {
            foreach (var obj in GameObjectsToDisable)
            {
                obj.Enabled = false;
            }

            GameObjectsToDisable.Clear();
        }

        void RefreshVertexColors()
        {
            // Marks the transform scene node of every MeshComponent under the root as pulse-dirty
            // and sets its culling to always cull.
            World.Root.AllComponents.OfType<MeshComponent>().ForEach(m =>
            {
                m.SetTransformSceneNodePulseDirty(true);
                m.SetAutomaticCulling(E_CULLING_TYPE.ECT_ALWAYS_CULL);
            }

            );
        }

        public bool IsDirty { get { return false; } }

        [System.ComponentModel.Category("003.LightRig")]
        public float MaxLightIntensity
        {
            get { return m_maxLightIntensity; }
            // Each assignment sends the new value to materials again, through the same global
            // parameter OnCreate sets.
            set
            {
                m_maxLightIntensity = value;
                Material.AddGlobalParameter("maxLightIntensity", typeof(float)).SetValue(m_maxLightIntensity);
            }
        }
        /// <summary>
        /// Reads and writes the manager's active rig on every access. It is null when there is no
        /// manager, and a write is dropped in that case.
        /// </summary>
        GameObject ActiveLightRig
        {
            get { return World.GetGlobalComponent<LightManagerGameComponent>()?.ActiveLightRig; }
            set
            {
                if (World.GetGlobalComponent<LightManagerGameComponent>() != null)
                    World.GetGlobalComponent<LightManagerGameComponent>().ActiveLightRig = value;
            }
        }

        [System.ComponentModel.Category("003.Baking Cinematic")]
        [Choice("CinematicClips")]
        public CinClip CurrentBakingClip
        {
            get { return currentBakingClip; }
            set { currentBakingClip = value; }
        }
        /// <summary>
        /// Rebuilt on each read, with keys of the form object name, space, clip name: object
        /// "Intro" with clip "Pan" gives "Intro Pan". ToDictionary throws if two clips produce the
        /// same key.
        /// </summary>
        public Dictionary<string, CinClip> CinematicClips //needed for editor
        {
            get
            {
                var dict = World.Root.AllComponents
                    .OfType<CinematicComponent>()
                    .SelectMany(cin => cin.Cinematic.Clips.Select(clip => KeyValue.Create(cin.GameObject.Name + " " + clip.Name, new CinClip(cin, clip.Name))))
                    .ToDictionary(x => x.Key, x => x.Value);
                // Added last to match the default currentBakingClip; Add throws if a cinematic key
                // is already "None".
                dict.Add("None", new CinClip(null, ""));
                return dict;
            }
        }
    }
}
