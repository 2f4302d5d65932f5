/*
 * Mesh component that draws a colored wire cube from Min to Max. Each of the Min, Max and Color
 * setters rebuilds the mesh only when the value actually changes, so setting both corners rebuilds
 * it twice.
 */
using Ixtarex.Engine;
using System;

namespace Ixtarex.Engine
{
	[Component("Graphics/Geometry/Box Wireframe", false)]
	public class BoxWireframe : MeshComponent
	{
		private struct Vertex
		{
			[VertexPosition]
			public Vector3 Position;
			[VertexColor]
			public Color32 Color;
		}
	
		public BoxWireframe() : this((Color32)global::Ixtarex.Engine.Color.Yellow)
		{
		}

		public BoxWireframe(Color32 color)
		{
			this.Color = color;
		}

		void UpdateMesh()
		{
			// Min (0,0,0) and Max (2,4,6) give center (1,2,3) and size (2,4,6); old parts are
			// cleared first so cubes don't pile up.
			Vector3 offset = (Max + Min) * 0.5f;
			ClearParts();
		
			GeometryFactory.CreateWireCube(this, offset, Max-Min, color);
		
			UpdateBoundingBox();
		}
	
		Vector3 min;
		public Vector3 Min
		{
			get { return min; }
			set
			{ 
				if (min != value)
				{
					min = value;
					UpdateMesh();
				}
			}
		}
	
		Vector3 max;
		public Vector3 Max
		{
			get { return max; }
			set
			{ 
				if (max != value)
				{
					max = value;
					UpdateMesh();
				}
			}
		}
	
		void UpdateSize()
		{
			Vector3 pos = (Max + Min) * 0.5f;
			Vector3 scale = (Max - Min) * 0.5f;
			this.GameObject.LocalPosition = pos;
			this.GameObject.LocalScale = scale;		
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
