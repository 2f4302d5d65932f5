// Stand-in for the engine's Ixtarex.Engine.GameMath and GeometryFactory: float helpers (those it
// shares with Ixtarex.Engine.Math.Math call that class), and wire shapes made into a mesh's parts.
using System;

namespace Ixtarex.Engine
{
	public static class GameMath
	{
		public static float Lerp(float a, float b, float t) => Math.Math.Lerp(a, b, t);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => Vector3.Lerp(a, b, t);
		public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
		public static float Clamp(float v, float min, float max) => Math.Math.Clamp(v, min, max);
		public static int Clamp(int v, int min, int max) => Math.Math.Clamp(v, min, max);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Round(float v) => Math.Math.Round(v);
		public static int FloorInt(float v) => Math.Math.FloorInt(v);
		public static Angle Atan2(float y, float x) => Angle.FromRadians((float)System.Math.Atan2(y, x));
		public static float Abs(float v) => v < 0 ? -v : v;
		public static float Floor(float v) => Math.Math.Floor(v);
		public static float Ceil(float v) => Math.Math.Ceil(v);
		public static int CeilInt(float v) => (int)System.Math.Ceiling(v);
		public static float Sqrt(float v) => Math.Math.Sqrt(v);
		public static float Pow(float x, float y) => Math.Math.Pow(x, y);
		public static float Cos(Angle a) => (float)System.Math.Cos(a.Radians);
		public static float Sin(Angle a) => (float)System.Math.Sin(a.Radians);
		public static float LerpClamped(float a, float b, float t) => Lerp(a, b, Clamp01(t));
		/// <summary>Hermite ease of t clamped to 0..1: 3t² - 2t³.</summary>
		public static float SmoothStep(float t) { t = Clamp01(t); return t * t * (3 - 2 * t); }
		/// <summary>v rounded to the given number of significant digits in the given base.</summary>
		public static float RoundToSignificant(float v, int digits, int numberBase = 10)
		{
			if (v == 0) return 0;
			double scale = System.Math.Pow(numberBase, digits - 1 - (int)System.Math.Floor(System.Math.Log(System.Math.Abs(v), numberBase)));
			return (float)(System.Math.Round(v * scale) / scale);
		}
	}

	public static class GeometryFactory
	{
		public struct LineVertex
		{
			public Vector3 Position;
			public Color32 Color;
		}

		/// <summary>The 12 edges of the box at offset of that size, as a line list.</summary>
		public static MeshPart<LineVertex> CreateWireCube(MeshComponent mesh, Vector3 offset, Vector3 size, Color32 color, Material material = null)
		{
			var part = mesh.AddPart<LineVertex>(PrimitiveType.LineList, 24, 0, material);
			var v = new LineVertex[24];
			int n = 0;
			for (int axis = 0; axis < 3; axis++)
				for (int a = 0; a < 2; a++)
					for (int b = 0; b < 2; b++)
					{
						var p = new Vector3(); var q = new Vector3();
						int u = (axis + 1) % 3, w = (axis + 2) % 3;
						p[u] = q[u] = a * size[u]; p[w] = q[w] = b * size[w];
						q[axis] = size[axis];
						v[n++] = new LineVertex { Position = offset + p, Color = color };
						v[n++] = new LineVertex { Position = offset + q, Color = color };
					}
			part.SetVertices(v);
			part.PrimitiveCount = 12;
			return part;
		}

		/// <summary>A circle of radius in the plane, around the plane's point nearest the origin, as a line list.</summary>
		public static MeshPart<LineVertex> CreateCircle(MeshComponent mesh, Plane plane, float radius, int segments, Color32 color, Material material)
		{
			var n = plane.Normal;
			var t = Vector3.Cross(n, System.Math.Abs(n.Y) < 0.9f ? Vector3.Up : Vector3.Right).Normalized;
			var b = Vector3.Cross(n, t);
			var center = n * plane.Distance;
			var part = mesh.AddPart<LineVertex>(PrimitiveType.LineList, segments * 2, 0, material);
			var v = new LineVertex[segments * 2];
			for (int i = 0; i < segments; i++)
			{
				float a0 = 2 * (float)System.Math.PI * i / segments, a1 = 2 * (float)System.Math.PI * (i + 1) / segments;
				v[2 * i] = new LineVertex { Position = center + (t * (float)System.Math.Cos(a0) + b * (float)System.Math.Sin(a0)) * radius, Color = color };
				v[2 * i + 1] = new LineVertex { Position = center + (t * (float)System.Math.Cos(a1) + b * (float)System.Math.Sin(a1)) * radius, Color = color };
			}
			part.SetVertices(v);
			part.PrimitiveCount = segments;
			return part;
		}
	}
}
