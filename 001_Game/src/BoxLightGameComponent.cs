/*
 * Describes an axis-aligned box-shaped light with two colors, a gradient and an optional fog mode,
 * and packs its state into a flat float array for the renderer. Property setters only raise the
 * inherited dirty flags. OnUpdate derives the box size and direction from the game object's scale
 * and rotation. ConstructMatrix turns those, together with the properties, into the 21-entry
 * matrix. PrepareParameters and GetHash both rebuild the matrix, and UpdateMeshList gathers the
 * meshes whose bounds touch the box.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;

using Engine = Ixtarex.Engine;

namespace Game
{
    [Engine.Component("Graphics/Lighting/BoxLight", false)]
    [Scriptable()]
    public class BoxLightGameComponent : LightGameComponent
    {
        /// <summary>
        /// Length used when the constructor allocates matrix. ConstructMatrix writes indices 0
        /// through 20, so the array needs at least 21 entries, and changing this value later does
        /// not resize instances that already exist.
        /// </summary>
        public static int matrixSize = 21;

        Vector3 boxSize;
        Vector3 direction;
        Color color1;
        float intensity1;
        float diffuseAttenuation1;
        Color color2;
        float intensity2;
        float diffuseAttenuation2;
        float scale;
        float offset;
        float attenuationStart;
        float attenuationEnd;
        bool useFog;
        /// <summary>
        /// Packed light data rebuilt by ConstructMatrix, laid out as position at 0-2, box size at
        /// 3-5, first color at 6-8 with its diffuse attenuation at 9, second color at 10-12 with
        /// its attenuation at 13, attenuation start and end at 14-15, direction at 16-18, scale at
        /// 19 and offset at 20.
        /// </summary>
        public float[] matrix;

        /// <summary>
        /// Assigns boxSize and direction directly as starting values; OnUpdate replaces both from
        /// the transform.
        /// </summary>
        public BoxLightGameComponent()
        {
            SetName("BoxLight");
            this.boxSize = new Vector3(2, 2, 2);
            this.direction = new Vector3(1, 0, 0);
            this.Color1 = new Color(1.0f, 0.9739331f, 0.5568627f, 1.0f);
            this.Intensity1 = 0.5f;
            this.DiffuseAttenuation1 = 0f;
            this.Color2 = new Color(0.9739331f, 0.1f, 0.235f, 1.0f);
            this.Intensity2 = 0.5f;
            this.DiffuseAttenuation2 = 0.0f;
            AttenuationStart = 1.0f;
            this.AttenuationEnd = 1.0f;
            this.UseFog = false;

            Scale = 1.0f;
            Offset = 0.0f;

            matrix = new float[matrixSize];
        }
        /// <summary>
        /// The color setters only set isPropertiesDirty, and values reach the matrix through
        /// ConstructMatrix. Both color groups are disabled in the editor while UseFog is on.
        /// </summary>
        [Category("005.Color"), Scriptable(), EnabledIf("DontUseFog")]
        public Engine.Color Color1
        {
            get
            {
                return this.color1;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.color1 = value;

            }
        }

        [Category("005.Color"), Scriptable(), EnabledIf("DontUseFog")]
        public float Intensity1
        {
            get
            {
                return this.intensity1;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.intensity1 = value;
            }
        }

        [Category("005.Color"), Scriptable(), EnabledIf("DontUseFog")]
        public float DiffuseAttenuation1
        {
            get
            {
                return this.diffuseAttenuation1;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.diffuseAttenuation1 = value;
            }
        }

        [Category("007.Color"), Scriptable(), EnabledIf("DontUseFog")]
        public Engine.Color Color2
        {
            get
            {
                return this.color2;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.color2 = value;

            }
        }

        [Category("007.Color"), Scriptable(), EnabledIf("DontUseFog")]
        public float Intensity2
        {
            get
            {
                return this.intensity2;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.intensity2 = value;
            }
        }

        [Category("007.Color"), Scriptable(), EnabledIf("DontUseFog")]
        public float DiffuseAttenuation2
        {
            get
            {
                return this.diffuseAttenuation2;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.diffuseAttenuation2 = value;
            }
        }
        
        [Category("010.Gradient"), Scriptable()]
        public float Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.scale = value;
            }
        }
        [Category("010.Gradient"), Scriptable()]
        public float Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.offset = value;
            }
        }
        [Category("010.Gradient"), Scriptable()]
        public float AttenuationStart
        {
            get
            {
                return this.attenuationStart;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.attenuationStart = value;

            }
        }
        [Category("010.Gradient"), Scriptable()]
        public float AttenuationEnd
        {
            get
            {
                return this.attenuationEnd;
            }
            set
            {
                this.isPropertiesDirty = true;
                this.attenuationEnd = value;
            }
        }

        /// <summary>
        /// Sets isShapeDirty, whereas the other setters set isPropertiesDirty. While on,
        /// ConstructMatrix writes fixed fog colors in place of the two configured ones.
        /// </summary>
        [Category("025.Fog"), Scriptable()]
        public bool UseFog
        {
            get
            {
                return this.useFog;
            }

            set
            {
                this.isShapeDirty = true;
                this.useFog = value;
            }
        }

        /// <summary>
        /// Inverse of UseFog, referenced by name from the EnabledIf attributes on the color
        /// properties.
        /// </summary>
        bool DontUseFog
        {
            get
            {
                return !UseFog;
            }
        }
        
        /// <summary>
        /// Runs the runtime update in the editor too, so box size and direction follow the
        /// transform while editing.
        /// </summary>
        public override void OnEditorUpdate()
        {
            base.OnEditorUpdate();
            OnUpdate();
        }

        /// <summary>
        /// The box is 2 units per axis times the applied scale, so a scale of (1, 3, 0.5) gives (2,
        /// 6, 1). Direction is the local +X axis rotated into world space.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            boxSize = GameObject.AppliedScale * new Vector3(2, 2, 2);
            direction = GameObject.WorldRotation * new Vector3(1, 0, 0);
        }
        /// <summary>
        /// Draws the box from Position minus half its size to Position plus half its size, centered
        /// on Position, plus an arrow along the current direction.
        /// </summary>
        public override void DrawVisual()
        {
            base.DrawVisual();

            DrawDebug.DrawAABB(Position - boxSize / 2, Position + boxSize / 2, gizmoColor);

            DrawDebug.DrawArrow(Position, direction, gizmoColor);
        }

        /// <summary>
        /// Unlike the other lights in these files, this does not check Active. It normalizes both
        /// colors through their setters, which also marks the properties dirty, and then rebuilds
        /// the matrix.
        /// </summary>
        public override void PrepareParameters()
        {
            Color1 = MakeColorFull(Color1);
            Color2 = MakeColorFull(Color2);
            ConstructMatrix();
        }

        public void ConstructMatrix()
        {
            matrix[0] = Position.X;
            matrix[1] = Position.Y;
            matrix[2] = Position.Z;
            matrix[3] = boxSize.X;
            matrix[4] = boxSize.Y;
            matrix[5] = boxSize.Z;

            // In fog mode the first color slot is fixed to (1,1,1) and the second to zero,
            // ignoring Color1, Color2 and both intensities.
            if (UseFog == true)
            {
                matrix[6] = 1;
                matrix[7] = 1;
                matrix[8] = 1;

                matrix[10] = 0;
                matrix[11] = 0;
                matrix[12] = 0;

            }
            else
            {
                // Each channel is the linear-gamma value times its intensity, so a linear red of
                // 0.8 at Intensity1 0.5 stores 0.4.
                var color1 = Color1.ToLinearGamma();
                                                  
                matrix[6] = color1.R * Intensity1;
                matrix[7] = color1.G * Intensity1;
                matrix[8] = color1.B * Intensity1;

                var color2 = Color2.ToLinearGamma();
                matrix[10] = color2.R * Intensity2;
                matrix[11] = color2.G * Intensity2;
                matrix[12] = color2.B * Intensity2;

            }

            // These slots are written the same way in both modes.
            matrix[9] = DiffuseAttenuation1;
            matrix[13] = DiffuseAttenuation2;
            matrix[14] = AttenuationStart;
            matrix[15] = AttenuationEnd;

            matrix[16] = direction.X;
            matrix[17] = direction.Y;
            matrix[18] = direction.Z;
            matrix[19] = Scale;
            matrix[20] = Offset;
        }

        public override HashSum GetHash()
        {
            // Rebuilds the matrix first, so the hash covers the current position, size, direction
            // and settings rather than the last prepared state.
            ConstructMatrix();
            int matrixHash = 17;
            // Combines each float's hash with the 17/31 multiply-add pattern; unchecked lets the
            // multiplication wrap on overflow instead of throwing.
            unchecked
            {
                for (int i = 0; i < matrix.Length; i++)
                    matrixHash = matrixHash * 31 + matrix[i].GetHashCode();
            }
            HashSum sum = HashSum.FromObjects(matrixHash, (int)base.GetHash());

            return sum;
        }

        /// <summary>
        /// Rebuilds meshList from scratch. It builds the box once, then keeps only meshes whose
        /// game object is not disposed and whose world bounds intersect that box.
        /// </summary>
        public override void UpdateMeshList(List<MeshComponent> mc)
        {
            meshList.Clear();
            AxisBox3 bb = AxisBox3.FromPointSize(Position, boxSize);
            for (int i = 0; i < mc.Count; i++)
            {
                MeshComponent g = mc[i];
                if (!g.GameObject.IsDisposed() && IntersectMesh(g, bb))
                {
                    meshList.Add(g);
                }
            }
        }
        public bool IntersectMesh(MeshComponent mesh, AxisBox3 axisBox)
        {
            return mesh.WorldBoundingBox.Intersects(axisBox);
        }

        /// <summary>
        /// This single-mesh form builds a fresh box from the current Position and boxSize on each
        /// call.
        /// </summary>
        public override bool IntersectMesh(MeshComponent mesh)
        {
            return IntersectMesh(mesh, AxisBox3.FromPointSize(Position, boxSize));
        }
    }
}
