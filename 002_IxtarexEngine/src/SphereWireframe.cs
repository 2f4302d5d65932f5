/*
 * Mesh component that draws a wire sphere as two unit circles of 100 segments through the origin,
 * one in the plane with normal Up and one in the plane with normal Right, using a depth-tested
 * color-blend material. The mesh never depends on Radius. Size comes from scaling the game object,
 * which OnEditorUpdate reapplies each editor frame.
 */
using Ixtarex.Engine;
using System;

namespace Ixtarex.Engine
{
	[Component("Graphics/Geometry/Sphere Wireframe", false)]

	public class SphereWireframe : MeshComponent
	{
		private struct Vertex
		{
			[VertexPosition]
			public Vector3 Position;
			[VertexColor]
			public Color32 Color;
		}

		public SphereWireframe() : this((Color32)global::Ixtarex.Engine.Color.Yellow)
		{
		}

		public SphereWireframe(Color32 color)
		{
			this.Color = color;
		}

		void UpdateMesh()
		{
			using (Material material = Material.CreateDefault(DefaultMaterialType.ColorBlend))
			{
				material.DepthTestEnabled = true;
				material.DepthWriteEnabled = true;

				GeometryFactory.CreateCircle(this, Plane.FromPointNormal(Vector3.Zero, Vector3.Up), 1, 100, color, material);
				GeometryFactory.CreateCircle(this, Plane.FromPointNormal(Vector3.Zero, Vector3.Right), 1, 100, color, material);
			}

			UpdateBoundingBox();
		}
		
		public void ShowInnerSphere(bool visible)
		{
		}
		
		float radius = 1;
		public float Radius 
		{
			get { return radius; }
			set
			{ 
				if (radius != value)
				{
					radius = value;
					UpdateSize();
					UpdateBoundingBox();
				}
			}
		}
		
		public override void OnEditorUpdate()
		{
			UpdateSize();
		}
		
		void UpdateSize()
		{
			// Radius 3 gives LocalScale (3,3,3), turning the unit circles into circles of radius
			// 3.
			GameObject.LocalScale = new Vector3(Radius, Radius, Radius);	
		}
		
		Color32 color;
		public Color32 Color
		{
			get { return color; }
			set
			{ 
				if (!color.Equals(value))
				{
					color = value;
					UpdateMesh();
				}
			}
		}	
	}
}
