/*
 * Draws the shadows of a list of mesh occluders onto a plane, with the work done natively and
 * configured from this component. The constructor sets a default light direction, turns the
 * spritifier on, picks rendering layer 7 and marks the occluder list dirty. On every post-update
 * the component takes its direction from DirectionalLight when one is assigned, rebuilds the
 * native occluder list if it is dirty, and then runs the native update. LightDirection is cached
 * on the managed side and pushed to native code only when it changes, while the other properties
 * pass straight through. FastAccess uses the same token scheme as the other components, with the
 * level stored above bit 24.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Geometry/Planar Shadow", false)]
    public class PlanarShadowComponent : SceneNodeComponent, IFastAccess
    /*!Protected(create: false)*/
    {
        #region CAPI

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr PlanarShadowComponent_Construct();

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_SetLightDirection_private(IntPtr self/*!Hidden*/, IntPtr lightDirection/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_AddOccluder_private(IntPtr self/*!Hidden*/, IntPtr mesh/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_ClearOccluders_private(IntPtr self/*!Hidden*/);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_Update_private(IntPtr self/*!Hidden*/);

        /// <summary>
        /// out and ref pass Color and Vector3 by pointer, so native code fills or reads the
        /// caller's struct in place.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_GetShadowColor(IntPtr self, out Color ret);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_SetShadowColor(IntPtr self, ref Color color);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_GetPlaneNormal(IntPtr self, out Vector3 ret);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_SetPlaneNormal(IntPtr self, ref Vector3 planeNormal);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_GetPlaneOffset(IntPtr self, out Vector3 ret);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_SetPlaneOffset(IntPtr self, ref Vector3 planeOffset);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PlanarShadowComponent_GetSnapToGameObject(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_SetSnapToGameObject(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool snapToGameObject);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PlanarShadowComponent_GetUseSpritifier(IntPtr self);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PlanarShadowComponent_SetUseSpritifier(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool useSpritifier);

        #endregion

        /// <summary>
        /// Managed copy of the direction; the native value is never read back, and change detection
        /// compares against this field.
        /// </summary>
        private Vector3 lightDirection;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Passes IntPtr.Zero as the scene node to the base constructor.
        /// </summary>
        public PlanarShadowComponent() : this(IntPtr.Zero) { }

        public PlanarShadowComponent(IntPtr sceneNode) : base(sceneNode)
        {
            // These setters call native code through Self, which must already be valid when the
            // base constructor returns. The field starts as the zero vector, so (0.5, -1, -0.5)
            // counts as a change and is pushed.
            LightDirection = new Vector3(0.5f, -1.0f, -0.5f);
            UseSpritifier = true;
            RenderingLayer = 7;
            // Makes the first DoUpdate clear the native list and load whatever Occluders holds at
            // that point.
            OccluderListDirty = true;
        }

        /// <summary>
        /// When set, each post-update overwrites LightDirection with this light's Direction.
        /// </summary>
        public EmbeddedLightComponent DirectionalLight { get; set; }

        bool OccluderListDirty { get; set; }

        public Vector3 LightDirection
        {
            get { return lightDirection; ; }
            set
            {
                // Skipping equal values avoids a native call on every frame while the light stays
                // still.
                if (value != lightDirection)
                {
                    lightDirection = value;
                    SetLightDirection_private(lightDirection);
                }
            }
        }

        /// <summary>
        /// Clears the native list, then adds each non-null mesh's Self in list order; a null list
        /// leaves the native side empty.
        /// </summary>
        void UpdateOccluderList()
        {
            ClearOccluders_private();

            if (Occluders != null)
            {
                foreach (var occluder in Occluders)
                {
                    if (occluder != null)
                        AddOccluder_private(occluder.Self);
                }
            }
        }

        private List<MeshComponent> occluders;
        /// <summary>
        /// Only assignment marks the list dirty. Adding to or removing from the same list in place
        /// is not picked up until the property is assigned again or FastAccess token 4 sets the
        /// flag.
        /// </summary>
        public List<MeshComponent> Occluders
        {
            get { return occluders; }
            set
            {
                occluders = value;
                OccluderListDirty = true;
            }
        }

        /// <summary>
        /// The order matters: the direction is refreshed and the occluders are resynced before the
        /// native update uses them.
        /// </summary>
        void DoUpdate()
        {
            if (DirectionalLight != null)
                LightDirection = DirectionalLight.Direction;

            // The flag is cleared only after the rebuild, so the rebuild happens once per
            // assignment rather than once per frame.
            if (OccluderListDirty)
            {
                UpdateOccluderList();

                OccluderListDirty = false;
            }

            Update_private();
        }

        /// <summary>
        /// Base post-update runs before the shadow update.
        /// </summary>
        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
            DoUpdate();
        }

        protected override void ConstructNative()
        {
            InitSelf(/*!Hidden*/ PlanarShadowComponent_Construct/*!Hidden*/(), isOwner: true);
        }

        /// <summary>
        /// Passes the address of the parameter's stack copy, which stays valid only for the length
        /// of the call.
        /// </summary>
        protected unsafe void SetLightDirection_private(Vector3 lightDirection)
        {
            PlanarShadowComponent_SetLightDirection_private(Self/*!Hidden*/, new IntPtr(&lightDirection)/*!Hidden*/);
        }

        protected void AddOccluder_private(IntPtr mesh)
        {
            PlanarShadowComponent_AddOccluder_private(Self/*!Hidden*/, mesh/*!Hidden*/);
        }

        protected void ClearOccluders_private()
        {
            PlanarShadowComponent_ClearOccluders_private(Self/*!Hidden*/);
        }

        protected void Update_private()
        {
            PlanarShadowComponent_Update_private(Self/*!Hidden*/);
        }

        /// <summary>
        /// Color and vector properties are not cached; each access copies the struct to or from
        /// native memory.
        /// </summary>
        public unsafe Color ShadowColor
        {
            get { PlanarShadowComponent_GetShadowColor(Self, out Color ret); return ret; }
            set { PlanarShadowComponent_SetShadowColor(Self, ref value); }
        }

        public unsafe Vector3 PlaneNormal
        {
            get { PlanarShadowComponent_GetPlaneNormal(Self, out Vector3 ret); return ret; }
            set { PlanarShadowComponent_SetPlaneNormal(Self, ref value); }
        }

        public unsafe Vector3 PlaneOffset
        {
            get { PlanarShadowComponent_GetPlaneOffset(Self, out Vector3 ret); return ret; }
            set { PlanarShadowComponent_SetPlaneOffset(Self, ref value); }
        }

        public bool SnapToGameObject
        {
            get => PlanarShadowComponent_GetSnapToGameObject(Self);
            set => PlanarShadowComponent_SetSnapToGameObject(Self, value);
        }

        public bool UseSpritifier
        {
            get => PlanarShadowComponent_GetUseSpritifier(Self);
            set => PlanarShadowComponent_SetUseSpritifier(Self, value);
        }

        #region FastAccess

        /// <summary>
        /// At level 0, tokens 1–4 return raw state and 5–11 return properties. Any other token
        /// throws FastAccessException.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level > 0)
            {
                return base.GetFastValue(token, level - 1);
            }


            switch (token)
            {
                case 1: return lightDirection;
                case 2: return occluders;
                case 3: return DirectionalLight;
                case 4: return OccluderListDirty;
                case 5: return LightDirection;
                case 6: return Occluders;
                case 7: return ShadowColor;
                case 8: return PlaneNormal;
                case 9: return PlaneOffset;
                case 10: return SnapToGameObject;
                case 11: return UseSpritifier;
            }

            throw new FastAccessException(token);
        }

        /// <summary>
        /// Token 1 writes the direction field without a native push, while token 5 pushes it. Token
        /// 2 replaces the list without marking it dirty, while token 6 marks it. Wrong boxed types
        /// throw on unboxing.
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
                    case 1: lightDirection = (Vector3)value; break;
                    case 2: occluders = (List<MeshComponent>)value; break;
                    case 3: DirectionalLight = (EmbeddedLightComponent)value; break;
                    case 4: OccluderListDirty = (bool)value; break;
                    case 5: LightDirection = (Vector3)value; break;
                    case 6: Occluders = (List<MeshComponent>)value; break;
                    case 7: ShadowColor = (Color)value; break;
                    case 8: PlaneNormal = (Vector3)value; break;
                    case 9: PlaneOffset = (Vector3)value; break;
                    case 10: SnapToGameObject = (bool)value; break;
                    case 11: UseSpritifier = (bool)value; break;
                    default:
                        throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Locks on the type while building the 11-entry table. Unknown names go up to
        /// SceneNodeComponent with level + 1, and known tokens carry the level in bits 24 and
        /// above.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int __FastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(11)
                {
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "lightDirection")] = 1,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "occluders")] = 2,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "DirectionalLight")] = 3,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "OccluderListDirty")] = 4,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "LightDirection")] = 5,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "Occluders")] = 6,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "ShadowColor")] = 7,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "PlaneNormal")] = 8,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "PlaneOffset")] = 9,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "SnapToGameObject")] = 10,
                    [new FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.PlanarShadowComponent", "UseSpritifier")] = 11,
                };
            }

            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var token))
            {
                token = SceneNodeComponent.__FastToken(fastTokenKey, level + 1);
            }
            else
            {
                token = token | (level << 24);
            }

            return token;
        }

        #endregion //FastAccess
    }
}
