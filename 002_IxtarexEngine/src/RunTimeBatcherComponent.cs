/*
 * Collects mesh components from game objects tagged with the batcher's label and hands them to the
 * native batcher, grouped by render layers and by shadow casting. Add and Remove place each
 * MeshComponent in the cast-shadow or non-shadow set of its layer group, record removals and set
 * Dirty. On a dirty frame, OnBeforeRender copies the sets into arrays and drains the removal set.
 * OnRender then resets removed bindings, re-bakes every group and clears Dirty, so OnBeforeRender
 * must run first. OnDeactivate resets all bindings and bakes each group empty.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [HelpURL("https://wiki.example/display/PHANTOM/Run+Time+Batching")]
    [Component("Graphics/Batching/Run-Time Batcher", false)]
    [KeepInHeadlessMode(false)]
    [RequiredSystem(typeof(BatchSystemComponent))]
    public partial class RunTimeBatcherComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        public enum BatchContent
        {
            /// <summary>
            /// In OnRender, Fixed is baked with a buffer count of 1 and Animable with 2.
            /// </summary>
            Fixed,

            Animable,
        }

        [Description("Batch all Game Object that match this Label.")]
        [Choice("Labels", Editable=true)]
        public string Label
        {
            get => label;
            set
            {
                // Besides storing the value, registers it with the first active
                // BatchSystemComponent; with none active, only the field changes.
                label = value;
                
                var sys = World.EnumerateActiveComponents<BatchSystemComponent>().FirstOrDefault();
                sys?.AddLabel(value);
            }
        }

        [TemplateIgnore(true)]
        private Dictionary<string, string> Labels
        {
            get
            {
                // Each label maps to itself. With no active BatchSystemComponent, the map comes
                // from BatchSystemComponent.ScanLabels over the World instead.
                var sys = World.EnumerateActiveComponents<BatchSystemComponent>().FirstOrDefault();
                if(sys == null)
                {
                    return BatchSystemComponent.ScanLabels(World);
                }
                else
                {
                    var ret = new Dictionary<string, string>();
                    foreach(string labelName in sys.Labels)
                    {
                        ret.Add(labelName, labelName);
                    }

                    return ret;
                }
            }
        }

        [Description("If all game objects in this batch are not animated or transformed, choose Fixed. In case of doubt, choose Animatable.")]
        public BatchContent Content { get; set; } = BatchContent.Animable;

        [Description("Show batches by tinting all batches with a different color. NOTE: Due to the current implementation, multiple batches may share the same color.")]
        [Category("Debugging")]
        public bool ShowBatch
        {
            // Stored only on the native side through TintBatch_private; no managed field backs it.
            get => TintBatch_private;
            set => TintBatch_private = value;
        }

        [Description("The number of batch that doesn't cast shadow.")]
        [Category("Debugging")]
        [Browsable(false)]
        public int StandardBatchCount => GetStandardBatchCount_private();

        [Description("The number of batch that are shadow caster.")]
        [Category("Debugging")]
        [Browsable(false)]
        public int ShadowBatchCount => GetShadowBatchCount_private();

        [Description("The number of batch in this batcher.")]
        [Category("Debugging")]
        [Browsable(true)]
        public int BatchCount => StandardBatchCount + ShadowBatchCount;

        [Description("The video memory used for batches that doesn't cast shadow.")]
        [Category("Debugging")]
        [Browsable(false)]
        public string StandardVRAMUsage => ValueToString(GetStandardVRAMUsage_private());

        [Description("The video memory used for batches that are shadow casters.")]
        [Category("Debugging")]
        [Browsable(false)]
        public string ShadowVRAMUsage => ValueToString(GetShadowVRAMUsage_private());

        [Description("The video memory used by this batcher.")]
        [Category("Debugging")]
        [Browsable(true)]
        public string VRAMUsage => ValueToString(GetStandardVRAMUsage_private() + GetShadowVRAMUsage_private());

        /// <summary>
        /// The key is a render-layer array compared with RenderLayersComparer. Item1 holds meshes
        /// that cast shadows and Item2 those that don't.
        /// </summary>
        private Dictionary<int[], Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>>> MeshComponentsByRenderLayers = new Dictionary<int[], Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>>>(new RenderLayersComparer());
        /// <summary>
        /// Meshes removed since the last bake whose native bindings OnRender resets; OnBeforeRender
        /// drains this set.
        /// </summary>
        private HashSet<MeshComponent> MeshComponentsToRemove = new HashSet<MeshComponent>();

        /// <summary>
        /// Set by Add, Remove and OnActivate, and cleared only in OnRender after a bake.
        /// </summary>
        private bool Dirty { get; set; }

        private string label = "Default";
        /// <summary>
        /// Snapshot built by OnBeforeRender, then consumed and nulled by OnRender.
        /// </summary>
        private Tuple<int[], Tuple<MeshComponent[], MeshComponent[]>>[] BakedMeshComponentsByRenderLayers;
        private MeshComponent[] BakedMeshComponentsToRemove;

        public RunTimeBatcherComponent()
        {
            // Must come first, because the Owner_private setter goes through Self, which throws
            // until the native object exists.
            ConstructNative();
            Owner_private = ((INativeReference)GameObject).Self;
        }

        public override void OnActivate()
        {
            base.OnActivate();

            // Adds every tagged object whose label matches. Dirty is set even when none match, so
            // the next render rebakes.
            foreach (var component in World.GetGroup<TagBatchableComponent>().Components)
            {
                var tag = component as TagBatchableComponent;

                if (tag.Label == Label)
                {
                    Add(tag.GameObject);
                }
            }

            Dirty = true;
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            foreach (var meshComponentsWithRenderLayers in MeshComponentsByRenderLayers)
            {
                // For one set, unbinds its meshes in native code, then bakes the group's layers
                // with zero meshes and a zero pointer.
                void Unbatch(HashSet<MeshComponent> meshComponents, bool castShadow)
                {
                    var meshComponentArray = meshComponents.Select(m => ((INativeReference)m).Self).ToArray();
                    // Pinning keeps the pointer array still while native code reads it. The handle
                    // is freed right after the call, so the address is valid only during that
                    // call.
                    var meshComponentHandle = GCHandle.Alloc(meshComponentArray, GCHandleType.Pinned);
                    ResetBindings_private(meshComponentArray.Length, meshComponentHandle.AddrOfPinnedObject());
                    meshComponentHandle.Free();

                    Bake_private(meshComponentsWithRenderLayers.Key.Count(), meshComponentsWithRenderLayers.Key, 0, IntPtr.Zero, 0, castShadow);
                }

                Unbatch(meshComponentsWithRenderLayers.Value.Item1, true);
                Unbatch(meshComponentsWithRenderLayers.Value.Item2, false);
            }
        }

        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            base.OnBeforeRender(renderInfo);

            if (Dirty)
            {
                // The arrays are copies, so Add or Remove calls made before OnRender do not change
                // what gets baked.
                BakedMeshComponentsByRenderLayers = new Tuple<int[], Tuple<MeshComponent[], MeshComponent[]>>[MeshComponentsByRenderLayers.Count];
                var index = 0;
                foreach (var meshComponentsWithRenderLayers in MeshComponentsByRenderLayers)
                {
                    BakedMeshComponentsByRenderLayers[index++] = new Tuple<int[], Tuple<MeshComponent[], MeshComponent[]>>
                    (
                        meshComponentsWithRenderLayers.Key,
                        new Tuple<MeshComponent[], MeshComponent[]>
                        (
                            meshComponentsWithRenderLayers.Value.Item1.ToArray(),
                            meshComponentsWithRenderLayers.Value.Item2.ToArray()
                        )
                    );
                }

                BakedMeshComponentsToRemove = MeshComponentsToRemove.ToArray();
                // Clearing here means each removal is reset once, through
                // BakedMeshComponentsToRemove.
                MeshComponentsToRemove.Clear();
            }
        }

        public override void OnRender(RenderInfo renderInfo)
        {
            base.OnRender(renderInfo);

            // The null check skips baking when no snapshot was built for this dirty state.
            if (Dirty && BakedMeshComponentsByRenderLayers != null)
            {
                Dirty = false;

                {
                    var meshComponentArray = BakedMeshComponentsToRemove.Select(m => ((INativeReference)m).Self).ToArray();
                    var meshComponentHandle = GCHandle.Alloc(meshComponentArray, GCHandleType.Pinned);
                    ResetBindings_private(meshComponentArray.Length, meshComponentHandle.AddrOfPinnedObject());
                    meshComponentHandle.Free();
                }
                BakedMeshComponentsToRemove = null;

                foreach (var meshComponentsWithRenderLayers in BakedMeshComponentsByRenderLayers)
                {
                    void Batch(MeshComponent[] meshComponents, bool castShadow)
                    {
                        var meshComponentArray = meshComponents.Select(m => ((INativeReference)m).Self).ToArray();
                        var meshComponentHandle = GCHandle.Alloc(meshComponentArray, GCHandleType.Pinned);

                        // The layer array is passed with its length, and Content chooses a buffer
                        // count of 1 for Fixed or 2 for Animable.
                        Bake_private(meshComponentsWithRenderLayers.Item1.Count(), meshComponentsWithRenderLayers.Item1, meshComponentArray.Length, meshComponentHandle.AddrOfPinnedObject(), Content == BatchContent.Fixed ? 1 : 2, castShadow);
                        meshComponentHandle.Free();
                    }

                    Batch(meshComponentsWithRenderLayers.Item2.Item1, true);
                    Batch(meshComponentsWithRenderLayers.Item2.Item2, false);
                }
                BakedMeshComponentsByRenderLayers = null;
            }
        }

        private Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>> GetMeshComponentListFor(GameObject go)
        {
            // Climbs from go through its parents to the nearest object with a
            // TagBatchableComponent carrying this batcher's label. That object's layers choose the
            // group.
            var found = false;
            do
            {
                foreach (var component in go.AllComponents.OfType<TagBatchableComponent>())
                {
                    if (component.Label == Label)
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    break;
                }

                if (go.Parent == null)
                {
                    // Reaching a root without a matching tag throws, so Add and Remove need an
                    // object under such a tagged ancestor.
                    throw new AssertException("This should not happens, there a bug in the logic.");
                }

                go = go.Parent;
            }
            while (true);


            // Without scene node user data, the key is a single layer 0.
            var renderLayers = new int[1];
            var sceneNodeUserData = go.GetEffectiveSceneNodeUserData();
            if (sceneNodeUserData != null)
            {
                renderLayers = new int[sceneNodeUserData.GetLayerCount()];
                for (int i = 0, e = sceneNodeUserData.GetLayerCount(); i < e; ++i)
                {
                    renderLayers[i] = sceneNodeUserData.GetLayer(i);
                }

                // Sorting gives each layer set one order, so layers 3,1 and 1,3 both become [1, 3]
                // before the lookup.
                Array.Sort(renderLayers);
            }

            Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>> meshComponents;
            if (!MeshComponentsByRenderLayers.TryGetValue(renderLayers, out meshComponents))
            {
                // The first mesh for a layer set creates both of its empty sets.
                meshComponents = new Tuple<HashSet<MeshComponent>, HashSet<MeshComponent>>(new HashSet<MeshComponent>(), new HashSet<MeshComponent>());
                MeshComponentsByRenderLayers.Add(renderLayers, meshComponents);
            }

            return meshComponents;
        }

        public void Add(GameObject go)
        {
            // Each MeshComponent in go.AllComponents goes through Add(Component).
            go.AllComponents
                .OfType<MeshComponent>()
                .ForEach(meshComponent =>
                {
                    Add(meshComponent);
                });
        }

        public void Remove(GameObject go)
        {
            go.AllComponents
                .OfType<MeshComponent>()
                .ForEach(meshComponent =>
                {
                    Remove(meshComponent);
                });
        }

        public void Add(Component component)
        {
            // The group lookup runs before the MeshComponent check, so every component passed in
            // must have a tagged ancestor.
            var meshComponents = GetMeshComponentListFor(component.GameObject);

            if (component is MeshComponent meshComponent)
            {
                // CastShadow at the time of the call picks the set, and Remove uses the same test
                // to find it again.
                if (meshComponent.CastShadow)
                {
                    meshComponents.Item1.Add(meshComponent);
                }
                else
                {
                    meshComponents.Item2.Add(meshComponent);
                }

                Dirty = true;
            }
        }

        public void Remove(Component component)
        {
            var meshComponents = GetMeshComponentListFor(component.GameObject);
            if (component is MeshComponent meshComponent)
            {
                if (meshComponent.CastShadow)
                {
                    meshComponents.Item1.Remove(meshComponent);
                }
                else
                {
                    meshComponents.Item2.Remove(meshComponent);
                }

                // Recorded after leaving its set, so OnRender can still reset its native binding.
                MeshComponentsToRemove.Add(meshComponent);

                Dirty = true;
            }
        }

        private string ValueToString(int value)
        {
            // Integer division truncates to two decimals before the float divide. For example,
            // 1234567890 gives 123 / 100f = 1.23 with G, and 2500000 gives 2.5 with M. The bounds
            // are strict, so exactly 1000 prints without a suffix.
            if (value > 1000000000)
            {
                return ((StringConvert.ToString(value / (10000000) / (float)100))) + "G";
            }
            else if (value > 1000000)
            {
                return ((StringConvert.ToString(value / (10000) / (float)100))) + "M";
            }
            else if (value > 1000)
            {
                return ((StringConvert.ToString(value / (10) / (float)100))) + "K";
            }
            else
            {
                return ((StringConvert.ToString(value)));
            }
        }
    }

}
