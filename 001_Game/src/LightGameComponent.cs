/*
 * Base class for scene lights. It tracks changes with two public dirty flags: subclass setters set
 * them, and so do activation, deactivation, destruction and rig changes. Lights register with the
 * world's LightManagerGameComponent on create and unregister on destroy. A light may belong to a
 * LightRigGameComponent, set through ParentLightRig or found on the first parent object, and it
 * marks that rig dirty when set or cleared through ParentLightRig. Order gives a sort key from the
 * native object handle, and virtual hooks let subclasses supply hashing, parameter preparation and
 * mesh intersection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Engine;
using Component = Ixtarex.Engine.Component;
using System.ComponentModel;
using System.Xml.Serialization;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
	[KeepInHeadlessModeAttribute(false)]
	public abstract class LightGameComponent : Component
	{
        [Category("001.Display")]
        public bool IsBakable { set; get; }

        public bool ShowGizmo { set; get; }

        /// <summary>
        /// White by default. It turns yellow on create for lights outside a rig, and when the rig
        /// is cleared. Subclasses draw with it.
        /// </summary>
        public Color gizmoColor;
        private GameObject parentLightRigGO;
        private LightRigGameComponent parentLightRig;

		/// <summary>
		/// isShapeDirty marks changes to the lit region, activation or rig membership.
		/// isPropertiesDirty marks other value changes.
		/// </summary>
		public bool isShapeDirty;
        public bool isPropertiesDirty;

        [Browsable( false )]
        public GameObject ParentLightRig
        {
            set
            {
                // Clearing marks the old rig and the shape dirty before forgetting both
                // references.
                if ( value == null )
                {
                    if ( parentLightRig != null )
                    {
                        parentLightRig.Dirty = true;
                        isShapeDirty = true;
                    }

                    parentLightRigGO = null;
                    parentLightRig = null;
                    gizmoColor = Ixtarex.Engine.Color.Yellow;
                }
                else
                {
                    // The object is kept even if it has no LightRigGameComponent. The cached rig
                    // then stays null, and later lookups return null too.
                    parentLightRigGO = value;
                    parentLightRig = GetParentLightRig( value );

                    if ( parentLightRig != null )
                    {
                        parentLightRig.Dirty = true;
                        isShapeDirty = true;
                    }
                }
            }

            get
            {
                return parentLightRigGO;
            }
        }

        /// <summary>
        /// Get component world position
        /// </summary>
        public Vector3 Position
        {
            // Zero when there is no object or the object is disposed.
            get { return ( GameObject != null && !GameObject.IsDisposed() ) ? GameObject.WorldPosition : Vector3.Zero; }
        }
        public List<MeshComponent> meshList;

        public LightGameComponent()
		{
            IsBakable = true;
            ShowGizmo = true;
			gizmoColor = Ixtarex.Engine.Color.White;

			isShapeDirty = true; isPropertiesDirty = true;
			meshList = new List<MeshComponent>();
            // The native handle value becomes the sort key, and its string form is kept alongside.
            Order = ((INativeReference)GameObject).Self.ToInt64();
            OrderStr = Order.ToString();
		}

        public LightRigGameComponent GetParentLightRig()
        {
            // Resolved lazily and cached. A null result is looked up again on every call.
            if ( parentLightRig == null ) parentLightRig = GetParentLightRig( parentLightRigGO );
            return parentLightRig;
        }

        private LightRigGameComponent GetParentLightRig( GameObject go )
        {
            if ( go != null )
            {
                return go.GetComponent<LightRigGameComponent>();
            }
            else
            {
                // With no rig object set, the first parent object's rig component is used. The
                // result is null if this object is disposed.
                if ( GameObject.IsDisposed() ) return null;
                return GameObject?.Parents?.FirstOrDefault()?.GetComponent<LightRigGameComponent>();
            }
        }

        public bool IsPartOfaLightRig()
        {
            return GetParentLightRig() != null;
        }

        /// <summary>
        /// Orders lights by ascending Order.
        /// </summary>
        public class LightGameComponentOrderComparer : IComparer<LightGameComponent>
        {
            public int Compare( LightGameComponent x, LightGameComponent y )
            {
                return x.Order.CompareTo( y.Order );
            }
        }

        [TemplateIgnore( true ), Browsable( false )]
        public long Order { get; private set; }

        [TemplateIgnore( true ), Browsable( false )]
        public string OrderStr { get; private set; }

        protected override void OnCreate()
        {
            if ( !IsPartOfaLightRig() )
            {
                gizmoColor = Ixtarex.Engine.Color.Yellow;
            }

			// Registration is skipped when the world has no LightManagerGameComponent.
			World.GetGlobalComponent<LightManagerGameComponent>()?.RegisterLight(this);
        }

        public override void OnDeactivate()
        {
			// Activation changes mark the shape dirty, as destruction does.
			isShapeDirty = true;
        }

        public override void OnActivate()
        {
			isShapeDirty = true;
        }

        public override void OnEditorUpdate()
        {
            if (ShowGizmo)
            {
                DrawVisual();
            }
        }

        protected override void OnDestroy()
        {
			isShapeDirty = true;
            World.GetGlobalComponent<LightManagerGameComponent>()?.UnRegisterLight(this);

        }

        /// <summary>
        /// Draws an octahedron: a square of points 0.2 from Position in the XZ plane, each joined
        /// to points 0.2 above and below.
        /// </summary>
        public virtual void DrawVisual()
        {
            float quadSize = 0.2f;
            Color col = Color.Yellow;
            Vector3 left = new Vector3(-quadSize, 0, 0) + Position;
            Vector3 right = new Vector3(quadSize, 0, 0) + Position;
            Vector3 front = new Vector3(0, 0, -quadSize) + Position;
            Vector3 back = new Vector3(0, 0, quadSize) + Position;
            Vector3 up = new Vector3(0, quadSize, 0) + Position;
            Vector3 down = new Vector3(0, -quadSize, 0) + Position;
            DrawDebug.DrawLine(left, front, col);
            DrawDebug.DrawLine(front, right, col);
            DrawDebug.DrawLine(right, back, col);
            DrawDebug.DrawLine(back, left, col);
            DrawDebug.DrawLine(left, up, col);
            DrawDebug.DrawLine(front, up, col);
            DrawDebug.DrawLine(right, up, col);
            DrawDebug.DrawLine(back, up, col);
            DrawDebug.DrawLine(left, down, col);
            DrawDebug.DrawLine(front, down, col);
            DrawDebug.DrawLine(right, down, col);
            DrawDebug.DrawLine(back, down, col);
        }

		/// <summary>
		/// Non-black colors are passed through Color.Max against (0.01, 0.01, 0.01, 0). For
		/// example, (0, 0.5, 1, 1) becomes (0.01, 0.5, 1, 1). Exact black is returned unchanged.
		/// </summary>
		public Color MakeColorFull(Color c)
		{
            return (Color.Black != c) ? Color.Max(c, new Color(0.01f, 0.01f, 0.01f, 0)) : c;
		}

		/// <summary>
		/// The base hash covers only IsBakable, and subclasses combine it with their own values.
		/// </summary>
		public virtual HashSum GetHash()
		{
			return HashSum.FromObject(IsBakable);
		}

        /// <summary>
        /// Prepare data just before hash calculations.
        /// This step is for data interpolations or conversions etc.
        /// </summary>
        public virtual void PrepareParameters()
        {
        }

        /// <summary>
        /// Subclasses fill meshList with the meshes from mc that they reach. The base does nothing.
        /// </summary>
        public virtual void UpdateMeshList( List<MeshComponent> mc )
        {
        }

        /// <summary>
        /// The base light intersects no mesh.
        /// </summary>
        public virtual bool IntersectMesh( MeshComponent mesh )
        {
            return false;
        }
	}
}
