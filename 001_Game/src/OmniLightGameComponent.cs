/*
 * An omni light with color, intensity, attenuation, ambient and specular settings. The attenuation
 * radii and the specular toggle set isShapeDirty, and the other setters set isPropertiesDirty.
 * ConstructMatrix packs the settings and world position into a 4x4 matrix. PrepareParameters and
 * GetHash both rebuild it, so the hash follows every packed value. UpdateMeshList keeps the meshes
 * whose world bounds meet a box around the light sized from AttenuationEnd.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    [Scriptable]
    [Component("Graphics/Lighting/OmniLight", false)]
    public class OmniLightGameComponent : LightGameComponent
    {
        Color color;
        float intensity, diffuseAttenuation;
        float attenuationStart, attenuationEnd;
        float ambientFactor;

        bool useSpecular;
        float specIntensity;

        /// <summary>
        /// Row 1 holds the position and DiffuseAttenuation. Row 2 holds the linear color times
        /// Intensity, and AmbientFactor. Row 3 holds the attenuation start and end, and
        /// SpecIntensity. ConstructMatrix leaves all other entries as they are.
        /// </summary>
        public Ixtarex.Engine.Matrix4 matrix;

        /// <summary>
        /// Defaults go through the setters, which set the dirty flags again after the base
        /// constructor.
        /// </summary>
        public OmniLightGameComponent()
        {
            base.SetName("OmniLight", false);

            Color = new Color(1, 0.973933136f, 0.556862769f, 1);
            Intensity = 0.5f;
            DiffuseAttenuation = 0;

            AttenuationStart = 0.5f;
            AttenuationEnd = 1.0f;

            AmbientFactor = 0.2f;

            UseSpecular = false;
            SpecIntensity = 0.5f;
        }

       [Scriptable, Category("005.Diffuse")]
       public Color Color
        {
            get { return color; }
            set {
                isPropertiesDirty = true;
                color = value;
            }
        }

        [Scriptable, Category("005.Diffuse")]
        public float Intensity
        {
            get { return intensity; }
            set
            {
                isPropertiesDirty = true;
                intensity = value;
            }
        }

        [Scriptable, Category("005.Diffuse")]
        public float DiffuseAttenuation
        {

            get { return diffuseAttenuation; }
            set
            {
                isPropertiesDirty = true;
                diffuseAttenuation = value;
            }
        }
 
        /// <summary>
        /// AttenuationEnd also sizes the gizmo circle and the mesh-selection box.
        /// </summary>
        [Scriptable, Category("010.Attenuation"), Radius]
        public float AttenuationStart
        {
            get { return attenuationStart; }
            set
            {
                isShapeDirty = true;
                attenuationStart = value;
            }
        }

        [Scriptable, Category("010.Attenuation"), Radius]
        public float AttenuationEnd
        {
            get { return attenuationEnd; }
            set
            {
                isShapeDirty = true;
                attenuationEnd = value;
            }
        }

        [Scriptable, Category("015.Ambient")]
        public float AmbientFactor
        {
            get { return ambientFactor; }
            set
            {
                isPropertiesDirty = true;
                ambientFactor = value;
            }
        }

        /// <summary>
        /// Unlike SpecIntensity, this sets isShapeDirty. It is not packed into the matrix.
        /// </summary>
        [Scriptable, Category("020.Specular")]
        public bool UseSpecular
        {
            set
            {
                isShapeDirty = true;
                useSpecular = value;
            }
            get { return useSpecular; }
        }

        [Scriptable, Category("020.Specular")]
        public float SpecIntensity
        {
            set
            {
                isPropertiesDirty = true;
                specIntensity = value;
            }
            get { return specIntensity; }
        }
        
        public override void DrawVisual() 
        {
            base.DrawVisual();

            // Adds a circle of radius AttenuationEnd, drawn in gizmoColor.
            Ixtarex.Engine.DrawDebug.DrawCircle(Position, AttenuationEnd, gizmoColor);
        }

        public override void PrepareParameters()
        {
            // Color is adjusted first so the matrix uses the adjusted value. The setter also marks
            // properties dirty on every call.
            Color = MakeColorFull( Color );
            ConstructMatrix();
        }

        public void ConstructMatrix()
        {
            matrix.M11 = Position.X; matrix.M12 = Position.Y; matrix.M13 = Position.Z; matrix.M14 = DiffuseAttenuation;
        
            // Color is converted to linear gamma before scaling. A linear (1, 0.5, 0) at intensity
            // 0.5 packs as (0.5, 0.25, 0).
            Color linear = Color.ToLinearGamma();
            matrix.M21 = linear.R*Intensity; matrix.M22 = linear.G*Intensity; matrix.M23 = linear.B*Intensity; matrix.M24 = AmbientFactor;
            matrix.M31 = AttenuationStart; matrix.M32 = AttenuationEnd; matrix.M33 = SpecIntensity;
        }

        public override HashSum GetHash()
        {
            ConstructMatrix();
            // The matrix hash is combined with the base IsBakable hash.
            return HashSum.FromObjects(matrix.GetHashCode(), (int)base.GetHash());
        }
        
        public override void UpdateMeshList( List<MeshComponent> mc )
        {
            meshList.Clear();
            // The box size is twice AttenuationEnd, so 2.0 at the default end of 1.0.
            AxisBox3 box = AxisBox3.FromPointSize( Position, AttenuationEnd * 2.0f );
            for ( int i = 0; i < mc.Count; ++i )
            {
                MeshComponent mesh = mc[i];
                // Meshes on disposed objects are skipped.
                if (!mesh.GameObject.IsDisposed())
                    if ( IntersectMesh( mesh, box ) )
                    {
                        meshList.Add(mesh);
                    }
            }
        }

        public bool IntersectMesh( MeshComponent mesh, AxisBox3 axisBox )
        {
            return mesh.WorldBoundingBox.Intersects( axisBox );
        }

        public override bool IntersectMesh( MeshComponent mesh )
        {
            // Builds the same box as UpdateMeshList, on each call.
            return IntersectMesh( mesh, AxisBox3.FromPointSize( Position, AttenuationEnd * 2.0f ) );
        }
    }
}
