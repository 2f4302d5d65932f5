// Stand-in for the engine's Ixtarex.Engine.MeshComponent: a component drawing mesh parts (none are drawn here: the parts are kept).
using System;

namespace Ixtarex.Engine
{
	public class MeshComponent : SceneNodeComponent
	{
		readonly System.Collections.Generic.List<object> parts = new System.Collections.Generic.List<object>();

		public System.Collections.Generic.IReadOnlyList<object> Parts => parts;
		public glitch.scene.E_CULLING_TYPE AutomaticCulling { get; private set; }

		public MeshPart<T> AddPart<T>(PrimitiveType primitiveType, int vertexCount, int indexCount, Material material) where T : struct
		{
			var part = new MeshPart<T>(primitiveType, vertexCount, indexCount, material);
			parts.Add(part);
			return part;
		}

		public void ClearParts() => parts.Clear();

		/// <summary>The materials of the parts, in order.</summary>
		public System.Collections.Generic.IEnumerable<Material> Materials
		{
			get
			{
				foreach (var part in parts)
					if (part.GetType().GetProperty("Material").GetValue(part) is Material material)
						yield return material;
			}
		}

		bool transformSceneNodeDirty;
		/// <summary>Marks the node's transform changed (for the next lighting pass); the getter reads the mark.</summary>
		public void SetTransformSceneNodePulseDirty(bool dirty) => transformSceneNodeDirty = dirty;
		public bool GetTransformSceneNodeDirty() => transformSceneNodeDirty;

		public bool CastShadow { get; set; }
		/// <summary>Whether skinned meshes are skinned by the GPU.</summary>
		public static bool EnableHardwareSkinning { get; set; }
		public MeshUserData UserData { get; } = new MeshUserData();

		/// <summary>The local box of the vertices' positions (the first Vector3 field of each vertex).</summary>
		public AxisBox3 BoundingBox { get; private set; } = AxisBox3.Empty;

		protected void UpdateBoundingBox()
		{
			var box = AxisBox3.Empty;
			foreach (var part in parts)
				foreach (var v in (System.Array)part.GetType().GetProperty("Vertices").GetValue(part))
				{
					var f = System.Linq.Enumerable.FirstOrDefault(v.GetType().GetFields(), (System.Func<System.Reflection.FieldInfo, bool>)(x => x.FieldType == typeof(Vector3)));
					if (f != null) { var p = (Vector3)f.GetValue(v); box = AxisBox3.Union(box, new AxisBox3(p, p)); }
				}
			BoundingBox = box;
		}

		public AxisBox3 LocalBoundingBox => BoundingBox;

		/// <summary>The box around the local box's corners placed by the object's world rotation and position.</summary>
		public AxisBox3 WorldBoundingBox
		{
			get
			{
				var box = AxisBox3.Empty;
				foreach (var p in BoundingBox.Points)
				{
					var w = GameObject.WorldRotation * p + GameObject.WorldPosition;
					box = AxisBox3.Union(box, new AxisBox3(w, w));
				}
				return box;
			}
		}

		Color32[] vertexColors;

		/// <summary>Gives this mesh its own copy of the attribute's buffer (nothing is shared here).</summary>
		public void UnsharedVertexAttribute(VertexAttributes attribute) { }

		/// <summary>One colour a vertex, white until set.</summary>
		public Color32[] GetAllVertexColors()
		{
			if (vertexColors == null)
			{
				vertexColors = new Color32[GetAllTriangles().Length];
				for (int i = 0; i < vertexColors.Length; i++) vertexColors[i] = new Color32 { R = 255, G = 255, B = 255, A = 255 };
			}
			return (Color32[])vertexColors.Clone();
		}

		public void SetAllVertexColors(Color32[] colors, MeshVertexOptions options) => vertexColors = (Color32[])colors.Clone();

		/// <summary>The vertices' positions of all parts, in order: three a triangle.</summary>
		public Vector3[] GetAllTriangles()
		{
			var points = new System.Collections.Generic.List<Vector3>();
			foreach (var part in parts)
				foreach (var v in (System.Array)part.GetType().GetProperty("Vertices").GetValue(part))
				{
					var f = System.Linq.Enumerable.FirstOrDefault(v.GetType().GetFields(), (System.Func<System.Reflection.FieldInfo, bool>)(x => x.FieldType == typeof(Vector3)));
					if (f != null) points.Add((Vector3)f.GetValue(v));
				}
			return points.ToArray();
		}

		public void SetAutomaticCulling(glitch.scene.E_CULLING_TYPE type) => AutomaticCulling = type;

		protected static int alc(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => aca(fastTokenKey, level + 1);
	}

	public enum VertexAttributes { COLOR }
	public enum MeshVertexOptions { None }
}
