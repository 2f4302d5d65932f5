/*
 * Wraps a particle emitter that lives in the "nativeengine" library as a scene-node component,
 * forwarding every property and lifecycle hook through P/Invoke with the native object pointer
 * Self. ConstructNative creates the native object and takes ownership of it, and OnCreate warms it
 * up. While the world is not running, OnEditorUpdate steps the simulation by hand when
 * UpdateInEditorMode is on, and toggling that flag first resets the native state. Materials are
 * read lazily from native buffer slots into a cached list that OverrideMaterial keeps in step. The
 * FastAccess region maps member names to integer tokens, carrying the inheritance depth in the
 * high bits, so callers can read and write members by token.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Particles/ParticleSystem", createByDefault: true)]
    [KeepInHeadlessMode(false)]
    [RequiredSystem(typeof(LightManagerComponent))]
    public class ParticleSystemComponent : SceneNodeComponent, IMaterialProvider, IBounded, IFastAccess
    /*!Protected(create: false)*/
    {
        #region CAPI

        /// <summary>
        /// Every import except Construct takes the native object pointer as its first argument, and
        /// all use the Cdecl calling convention.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ParticleSystemComponent_Construct();

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern float ParticleSystemComponent_GetBirthRate(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetBirthRate(IntPtr self, float value);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint ParticleSystemComponent_GetMaximumParticles(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ParticleSystemComponent_GetParticlesCount(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetMaximumParticles(IntPtr self, uint value);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern float ParticleSystemComponent_GetLifetime(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetLifetime(IntPtr self, float value);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern float ParticleSystemComponent_GetTimeScale(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetTimeScale(IntPtr self, float value);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern ParticleAnimationSchedule ParticleSystemComponent_GetAnimationSchedule(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetAnimationSchedule(IntPtr self, ParticleAnimationSchedule value);

        /// <summary>
        /// U1 marshals the native bool as a single byte instead of the default four-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ParticleSystemComponent_GetHasParticlesAlive(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ParticleSystemComponent_GetMaterialCount_private(IntPtr self/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ParticleSystemComponent_GetMaterial_private(IntPtr self/*!Hidden*/, int bufferIndex/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetMaterial_private(IntPtr self/*!Hidden*/, int bufferIndex/*!Hidden*/, IntPtr handle/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_Warmup_private(IntPtr self/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_OnPostUpdate_private(IntPtr self/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_OnRender_private(IntPtr self/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_Update_private(IntPtr self/*!Hidden*/, float dt/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_Reset_private(IntPtr self/*!Hidden*/);

        #endregion

        /// <summary>
        /// Backing flag for UpdateInEditorMode; FastAccess token 3 writes it directly and skips the
        /// native reset that the property setter performs.
        /// </summary>
        private bool updateInEditorMode;

        /// <summary>
        /// Name-to-token table shared by all instances, built on the first __FastToken call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public ParticleSystemComponent(IntPtr sceneNode) : base(sceneNode) { }

        #region Materials

        /// <summary>
        /// Iterator that asks for the slot count once, when enumeration starts, then yields one
        /// wrapper per native buffer slot in index order, so a material's position in the sequence
        /// is the bufferIndex that SetMaterial_private expects.
        /// </summary>
        private IEnumerable<Material> GetMaterials()
        {
            var numMaterials = GetMaterialCount_private();

            for (var i = 0; i < numMaterials; i++)
            {
                var handle = GetMaterial_private(i);

                yield return Material.FromHandle(handle, false);
            }
        }

        //Do NOT Expose this.
        //This is only here so that we can implement get on Materials.
        private List<Material> materials;

        /// <summary>
        /// Built once on first read; after that the cache changes only through OverrideMaterial or
        /// a FastAccess write to token 1.
        /// </summary>
        public IEnumerable<Material> Materials => materials ?? (materials = GetMaterials().ToList());

        public event EventHandler OnMaterialsChanged;

        /// <summary>
        /// Replaces at most one slot: the first material whose Name matches name ordinally, or slot
        /// 0 when name is null or empty. When nothing matches, no native call is made and
        /// OnMaterialsChanged is not raised. With keepOriginalParameters, the caller's material is
        /// overwritten with the old material's parameters before it is installed.
        /// </summary>
        public void OverrideMaterial(string name, Material material, bool keepOriginalParameters)
        {
            // Despite its name, this holds the index of the slot being examined. With materials
            // [A, B, C] and name "B", A fails at index 0, the index becomes 1, and B is replaced
            // at slot 1.
            int numMaterials = 0;

            foreach (var existingMaterial in this.Materials)
            {
                if (string.IsNullOrEmpty(name) || string.CompareOrdinal(existingMaterial.Name, name) == 0)
                {
                    if (keepOriginalParameters)
                    {
                        material.CopyFrom(existingMaterial);
                    }

                    // The native slot is updated first, and the managed cache is then brought in
                    // line with it.
                    SetMaterial_private(numMaterials, material.Handle);

                    if (materials != null)
                    {
                        // Stores a fresh wrapper over the new handle in the same slot rather than
                        // keeping the caller's instance.
                        materials[numMaterials] = Material.FromHandle(material.Handle, false);
                    }

                    if (OnMaterialsChanged != null)
                    {
                        OnMaterialsChanged(this, EventArgs.Empty);
                    }

                    // Besides limiting the change to one slot, leaving here stops the foreach
                    // before it advances over a List<T> that was just written by index, which
                    // would make the enumerator throw.
                    break;
                }

                ++numMaterials;
            }
        }
        #endregion

        #region Lifetime

        /// <summary>
        /// Warmup runs only after base creation has finished.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Warmup_private();
        }

        /// <summary>
        /// Goes straight to the native post-update and does not call base.OnPostUpdate.
        /// </summary>
        public override void OnPostUpdate() { OnPostUpdate_private(); }

        public override void OnEditorUpdate()
        {
            base.OnEditorUpdate();

            // Manual stepping happens only in the editor path and only while the world is not
            // running.
            if (UpdateInEditorMode && !World.IsRunning)
            {
                // Preview play mode uses the world's delta time; any other mode falls back to the
                // application's delta.
                var dt = World.PlayMode == PlayMode.Preview ? World.DeltaTime : GameApplication.Instance.ApplicationDeltaTime;
                Update_private(dt.Milliseconds);
            }
        }

        /// <summary>
        /// After the component is Destroyed, no native render call is made for it.
        /// </summary>
        public override void OnRender(RenderInfo renderInfo)
        {
            if (!Destroyed)
            {
                OnRender_private();
            }
        }
        #endregion

        public bool UpdateInEditorMode
        {
            get { return updateInEditorMode; }
            set
            {
                // Assigning the current value does nothing; a real change clears the native
                // simulation before the flag flips, so editor updates always start from a reset
                // state.
                if (updateInEditorMode != value)
                {
                    Reset_private();
                    updateInEditorMode = value;
                }
            }
        }

        /// <summary>
        /// isOwner: true gives this wrapper ownership of the pointer returned by the native
        /// constructor.
        /// </summary>
        protected override void ConstructNative() { InitSelf(ParticleSystemComponent_Construct(), isOwner: true); }

        /// <summary>
        /// The protected helpers below are one-line forwards that add Self to each native call.
        /// </summary>
        protected int GetMaterialCount_private() { return ParticleSystemComponent_GetMaterialCount_private(Self/*!Hidden*/); }

        protected IntPtr GetMaterial_private(int bufferIndex) { return ParticleSystemComponent_GetMaterial_private(Self/*!Hidden*/, bufferIndex/*!Hidden*/); }

        protected void SetMaterial_private(int bufferIndex, IntPtr handle) { ParticleSystemComponent_SetMaterial_private(Self/*!Hidden*/, bufferIndex/*!Hidden*/, handle/*!Hidden*/); }

        protected void Warmup_private() { ParticleSystemComponent_Warmup_private(Self/*!Hidden*/); }

        protected void OnPostUpdate_private() { ParticleSystemComponent_OnPostUpdate_private(Self/*!Hidden*/); }

        protected void OnRender_private() { ParticleSystemComponent_OnRender_private(Self/*!Hidden*/); }

        protected void Update_private(float dt) { ParticleSystemComponent_Update_private(Self/*!Hidden*/, dt/*!Hidden*/); }

        protected void Reset_private() { ParticleSystemComponent_Reset_private(Self/*!Hidden*/); }

        #region Properties

        /// <summary>
        /// None of these properties cache anything, so each get or set is a native call.
        /// </summary>
        public float BirthRate
        {
            get => ParticleSystemComponent_GetBirthRate(Self);
            set => ParticleSystemComponent_SetBirthRate(Self, value);
        }

        public uint MaximumParticles
        {
            get => ParticleSystemComponent_GetMaximumParticles(Self);
            set => ParticleSystemComponent_SetMaximumParticles(Self, value);
        }

        /// <summary>
        /// ParticlesCount is reported as an int even though MaximumParticles is a uint.
        /// </summary>
        [Browsable(true)]
        public int ParticlesCount => ParticleSystemComponent_GetParticlesCount(Self);

        public float Lifetime
        {
            get => ParticleSystemComponent_GetLifetime(Self);
            set => ParticleSystemComponent_SetLifetime(Self, value);
        }

        public float TimeScale
        {
            get => ParticleSystemComponent_GetTimeScale(Self);
            set => ParticleSystemComponent_SetTimeScale(Self, value);
        }

        public ParticleAnimationSchedule AnimationSchedule
        {
            get => ParticleSystemComponent_GetAnimationSchedule(Self);
            set => ParticleSystemComponent_SetAnimationSchedule(Self, value);
        }

        public bool HasParticlesAlive => ParticleSystemComponent_GetHasParticlesAlive(Self);

        #endregion

        #region FastAccess

        /// <summary>
        /// level is the number of base classes to climb; each level above zero is handed to the
        /// base with one less. At level 0, tokens 1–3 return raw fields and 4–12 return properties.
        /// Reading token 4 builds the materials cache, and an unknown token throws
        /// FastAccessException.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level > 0)
            {
                return base.GetFastValue(token, level - 1);
            }

            switch (token)
            {
                case 1: return materials;
                case 2: return OnMaterialsChanged;
                case 3: return updateInEditorMode;
                case 4: return Materials;
                case 5: return UpdateInEditorMode;
                case 6: return BirthRate;
                case 7: return MaximumParticles;
                case 8: return ParticlesCount;
                case 9: return Lifetime;
                case 10: return TimeScale;
                case 11: return AnimationSchedule;
                case 12: return HasParticlesAlive;
            }

            throw new FastAccessException(token);
        }

        /// <summary>
        /// Tokens 4, 8 and 12 are read-only and are silently ignored. Token 3 sets the flag without
        /// a reset, while token 5 goes through the reset-on-change setter. Each cast is an
        /// unboxing, so a boxed int passed for MaximumParticles throws InvalidCastException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level > 0)
            {
                base.SetFastValue(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1: materials = (List<Material>)value; break;
                    case 2: OnMaterialsChanged = (EventHandler)value; break;
                    case 3: updateInEditorMode = (bool)value; break;
                    case 4: /* ReadOnly Materials */ break;
                    case 5: UpdateInEditorMode = (bool)value; break;
                    case 6: BirthRate = (float)value; break;
                    case 7: MaximumParticles = (uint)value; break;
                    case 8: /* ReadOnly ParticlesCount */; break;
                    case 9: Lifetime = (float)value; break;
                    case 10: TimeScale = (float)value; break;
                    case 11: AnimationSchedule = (ParticleAnimationSchedule)value; break;
                    case 12: /* ReadOnly HasParticlesAlive */; break;
                    default:
                        throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so the lazy table is built once even
        /// when several threads call at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int __FastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(12)
                {
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "materials")] = 1,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "OnMaterialsChanged")] = 2,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "updateInEditorMode")] = 3,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "Materials")] = 4,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "UpdateInEditorMode")] = 5,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "BirthRate")] = 6,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "MaximumParticles")] = 7,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "ParticlesCount")] = 8,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "Lifetime")] = 9,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "TimeScale")] = 10,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "AnimationSchedule")] = 11,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.ParticleSystemComponent", "HasParticlesAlive")] = 12,
                };
            }

            // Names not declared on this class are resolved by SceneNodeComponent, one inheritance
            // level further up.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var token))
            {
                token = SceneNodeComponent.__FastToken(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes into bits 24 and above. For "BirthRate" at level 0 the token is
                // 6, and at level 1 it is 6 | (1 << 24) = 16777222.
                token = token | (level << 24);
            }

            return token;
        }

        #endregion //FastAccess
    }


}
