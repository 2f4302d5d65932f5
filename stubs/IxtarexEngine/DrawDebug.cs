// Stand-in for the engine's Ixtarex.Engine.DrawDebug: debug lines handed to whoever draws them (the renderer is not
// rebuilt here; a listener of LineDrawn gets each line).
using System;

namespace Ixtarex.Engine
{
	public static class DrawDebug
	{
		public static event Action<Vector3, Vector3, Color> LineDrawn;

		public static void DrawLine(Vector3 from, Vector3 to, Color color) => LineDrawn?.Invoke(from, to, color);

		public static void DrawLine(Line3 line, Color color) => DrawLine(line.Start, line.End, color);

		/// <summary>The line from origin along direction (its length too).</summary>
		public static void DrawArrow(Vector3 origin, Vector3 direction, Color color) => DrawLine(origin, origin + direction, color);

		/// <summary>The twelve edges of the box.</summary>
		public static void DrawAABB(Vector3 min, Vector3 max, Color color)
		{
			Vector3 Corner(int i) => new Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
			for (int i = 0; i < 8; i++)
				for (int bit = 1; bit < 8; bit <<= 1)
					if ((i & bit) == 0)
						DrawLine(Corner(i), Corner(i | bit), color);
		}

		/// <summary>A circle in the horizontal plane around the centre, as 32 lines.</summary>
		public static void DrawCircle(Vector3 center, float radius, Color color)
		{
			const int segments = 32;
			for (int i = 0; i < segments; i++)
			{
				double a0 = 2 * System.Math.PI * i / segments, a1 = 2 * System.Math.PI * (i + 1) / segments;
				DrawLine(center + new Vector3((float)System.Math.Cos(a0) * radius, 0, (float)System.Math.Sin(a0) * radius),
					center + new Vector3((float)System.Math.Cos(a1) * radius, 0, (float)System.Math.Sin(a1) * radius), color);
			}
		}
	}
}
