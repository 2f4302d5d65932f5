// Stand-in for the engine's Ixtarex.Engine.CameraComponent: a perspective camera at its object's world transform, looking
// along its local Front (+Z) with +Y up. It projects world points to the screen and screen points back to world lines.
using System;

namespace Ixtarex.Engine
{
	public class CameraComponent : Component
	{
		/// <summary>Whether FOV spans the height or the width of the screen.</summary>
		public enum FOVModeType { VERTICAL, HORIZONTAL }

		public FOVModeType FOVMode { get; set; } = FOVModeType.VERTICAL;
		public Angle FOV { get; set; } = Angle.FromDegrees(60);
		public float Near { get; set; } = 0.1f;
		public float Far { get; set; } = 1000f;
		public Color ClearColor { get; set; } = Color.Black;

		/// <summary>Whether this is its world's main camera; setting it makes it so.</summary>
		public bool Main
		{
			get => World?.MainCamera == this;
			set
			{
				if (value) World.MainCamera = this;
				else if (World?.MainCamera == this) World.MainCamera = null;
			}
		}

		public Vector3 FrontVector => GameObject.WorldRotation * Vector3.Front;

		/// <summary>The size of the screen that ScreenToWorld positions are in: the UI stage's viewport.</summary>
		public Vector2 ViewportSize
		{
			get
			{
				var stage = World?.GetGlobalComponent<SWFComponent>()?.Stage;
				return stage != null ? new Vector2(stage.GlobalViewport.Width, stage.GlobalViewport.Height) : Vector2.Zero;
			}
		}

		void GetTangents(Vector2 screenSize, out float tanX, out float tanY)
		{
			float t = (float)System.Math.Tan(FOV.Radians / 2);
			float aspect = screenSize.Y != 0 ? screenSize.X / screenSize.Y : 1f;
			tanX = FOVMode == FOVModeType.VERTICAL ? t * aspect : t;
			tanY = FOVMode == FOVModeType.VERTICAL ? t : t / aspect;
		}

		/// <summary>World to camera space for row vectors: the camera at the origin looking along +Z.</summary>
		public Matrix4 View
		{
			get
			{
				Quaternion r = GameObject.WorldRotation;
				Vector3 x = r * Vector3.Right, y = r * Vector3.Up, z = r * Vector3.Front, p = GameObject.WorldPosition;
				return new Matrix4
				{
					M11 = x.X, M12 = y.X, M13 = z.X,
					M21 = x.Y, M22 = y.Y, M23 = z.Y,
					M31 = x.Z, M32 = y.Z, M33 = z.Z,
					M41 = -Vector3.Dot(p, x), M42 = -Vector3.Dot(p, y), M43 = -Vector3.Dot(p, z), M44 = 1,
				};
			}
		}

		/// <summary>Perspective projection for row vectors, depth 0 at Near and 1 at Far.</summary>
		public Matrix4 Projection
		{
			get
			{
				GetTangents(ViewportSize, out float tanX, out float tanY);
				float a = Far / (Far - Near);
				return new Matrix4 { M11 = 1f / tanX, M22 = 1f / tanY, M33 = a, M34 = 1, M43 = -Near * a };
			}
		}

		public Matrix4 ProjectionInverse
		{
			get
			{
				GetTangents(ViewportSize, out float tanX, out float tanY);
				float a = Far / (Far - Near), b = -Near * a;
				return new Matrix4 { M11 = tanX, M22 = tanY, M34 = 1f / b, M43 = 1, M44 = -a / b };
			}
		}

		/// <summary>Camera to world space: the inverse of View.</summary>
		public Matrix4 ViewInverse
		{
			get
			{
				Quaternion r = GameObject.WorldRotation;
				Vector3 x = r * Vector3.Right, y = r * Vector3.Up, z = r * Vector3.Front, p = GameObject.WorldPosition;
				return new Matrix4
				{
					M11 = x.X, M12 = x.Y, M13 = x.Z,
					M21 = y.X, M22 = y.Y, M23 = y.Z,
					M31 = z.X, M32 = z.Y, M33 = z.Z,
					M41 = p.X, M42 = p.Y, M43 = p.Z, M44 = 1,
				};
			}
		}

		public Matrix4 ViewProjection => View * Projection;

		/// <summary>Clip space (depth 0 at Near, 1 at Far) back to world space.</summary>
		public Matrix4 ViewProjectionInverse => ProjectionInverse * ViewInverse;

		/// <summary>Where a world point shows on a screen of that size (origin top left, Y down).</summary>
		public Vector2 WorldToScreen(Vector3 worldPosition, Vector2 screenSize)
		{
			Vector3 p = GameObject.WorldRotation.Inverse() * (worldPosition - GameObject.WorldPosition);
			GetTangents(screenSize, out float tanX, out float tanY);
			float x = p.X / (p.Z * tanX), y = p.Y / (p.Z * tanY);
			return new Vector2((x + 1f) * 0.5f * screenSize.X, (1f - y) * 0.5f * screenSize.Y);
		}

		/// <summary>The line of world points, from the near to the far plane, that show at a point of the viewport.</summary>
		public Line3 ScreenToWorld(Vector2 screenPosition) => ScreenToWorld(screenPosition, ViewportSize);

		/// <summary>The same, for a point of a screen of that size.</summary>
		public Line3 ScreenToWorld(Vector2 screenPosition, Vector2 size)
		{
			GetTangents(size, out float tanX, out float tanY);
			float x = size.X != 0 ? screenPosition.X / size.X * 2f - 1f : 0f;
			float y = size.Y != 0 ? 1f - screenPosition.Y / size.Y * 2f : 0f;
			Vector3 direction = GameObject.WorldRotation * new Vector3(x * tanX, y * tanY, 1f);
			Vector3 origin = GameObject.WorldPosition;
			return new Line3(origin + direction * Near, origin + direction * Far);
		}
	}
}
