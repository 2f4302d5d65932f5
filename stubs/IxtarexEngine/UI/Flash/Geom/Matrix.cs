// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Geom.Matrix (4x4 transform of the Flash display list).
// Row-vector convention: a * b applies a first, then b; the translation sits in the fourth row.
using System;
using N = System.Numerics;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	public struct Matrix
	{
		N.Matrix4x4 m;

		Matrix(N.Matrix4x4 value) { m = value; }

		public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
			float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			m = new N.Matrix4x4(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44);
		}

		public static readonly Matrix Identity = new Matrix(N.Matrix4x4.Identity);

		public static float Deg2Rad(float deg) { return deg * (float)System.Math.PI / 180f; }
		public static float Rad2Deg(float rad) { return rad * 180f / (float)System.Math.PI; }
		public static Vector3 Deg2Rad(Vector3 deg) { return new Vector3(Deg2Rad(deg.X), Deg2Rad(deg.Y), Deg2Rad(deg.Z)); }
		public static Vector3 Rad2Deg(Vector3 rad) { return new Vector3(Rad2Deg(rad.X), Rad2Deg(rad.Y), Rad2Deg(rad.Z)); }

		public static Matrix TranslationMatrix(Vector3 t) { return new Matrix(N.Matrix4x4.CreateTranslation(t.X, t.Y, t.Z)); }
		public static Matrix TranslationMatrix(Vector2 t) { return TranslationMatrix(new Vector3(t, 0)); }
		public static Matrix ScaleMatrix(Vector3 s) { return new Matrix(N.Matrix4x4.CreateScale(s.X, s.Y, s.Z)); }

		/// <summary>Rotation in radians, applied about X, then Y, then Z.</summary>
		public static Matrix RotationMatrix(Vector3 r)
		{
			return new Matrix(N.Matrix4x4.CreateRotationX(r.X) * N.Matrix4x4.CreateRotationY(r.Y) * N.Matrix4x4.CreateRotationZ(r.Z));
		}

		public static Matrix ScaleRotationMatrix(Vector3 scale, Vector3 rotation)
		{
			return ScaleMatrix(scale) * RotationMatrix(rotation);
		}

		public static Matrix ScaleRotationTranslationMatrix(Vector3 scale, Vector3 rotation, Vector3 translation)
		{
			return ScaleMatrix(scale) * RotationMatrix(rotation) * TranslationMatrix(translation);
		}

		/// <summary>Splits the matrix into scale, rotation (radians) and translation; shear is lost.</summary>
		public void ToParams(out Vector3 scale, out Vector3 rotation, out Vector3 translation)
		{
			translation = new Vector3(m.M41, m.M42, m.M43);
			var r1 = new N.Vector3(m.M11, m.M12, m.M13);
			var r2 = new N.Vector3(m.M21, m.M22, m.M23);
			var r3 = new N.Vector3(m.M31, m.M32, m.M33);
			scale = new Vector3(r1.Length(), r2.Length(), r3.Length());
			if (scale.X != 0) r1 /= scale.X;
			if (scale.Y != 0) r2 /= scale.Y;
			if (scale.Z != 0) r3 /= scale.Z;
			float y = (float)System.Math.Asin(System.Math.Clamp(-r1.Z, -1f, 1f));
			float z = (float)System.Math.Atan2(r1.Y, r1.X);
			float x = (float)System.Math.Atan2(r2.Z, r3.Z);
			rotation = new Vector3(x, y, z);
		}

		public Vector3 GetTranslation() { return new Vector3(m.M41, m.M42, m.M43); }

		public Vector3 GetScale() { Vector3 s, r, t; ToParams(out s, out r, out t); return s; }

		/// <summary>Radians.</summary>
		public Vector3 GetRotation() { Vector3 s, r, t; ToParams(out s, out r, out t); return r; }

		/// <summary>The inverse; NaN everywhere when the matrix is singular.</summary>
		public Matrix Inverse()
		{
			N.Matrix4x4 inv;
			if (!N.Matrix4x4.Invert(m, out inv))
				return new Matrix(new N.Matrix4x4(float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN,
					float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN));
			return new Matrix(inv);
		}

		public Vector3 TransformNoTranslate(Vector3 v)
		{
			var r = N.Vector3.TransformNormal(new N.Vector3(v.X, v.Y, v.Z), m);
			return new Vector3(r.X, r.Y, r.Z);
		}

		public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.m * b.m); }

		public static Vector3 operator *(Matrix a, Vector3 v)
		{
			var r = N.Vector3.Transform(new N.Vector3(v.X, v.Y, v.Z), a.m);
			return new Vector3(r.X, r.Y, r.Z);
		}

		public static Vector2 operator *(Matrix a, Vector2 v)
		{
			Vector3 r = a * new Vector3(v, 0);
			return new Vector2(r.X, r.Y);
		}

		/// <summary>The box around the four transformed corners.</summary>
		public static Rectangle operator *(Matrix a, Rectangle r)
		{
			Vector2 p0 = a * new Vector2(r.X, r.Y), p1 = a * new Vector2(r.Right, r.Y);
			Vector2 p2 = a * new Vector2(r.X, r.Bottom), p3 = a * new Vector2(r.Right, r.Bottom);
			Vector2 min = Vector2.Min(Vector2.Min(p0, p1), Vector2.Min(p2, p3));
			Vector2 max = Vector2.Max(Vector2.Max(p0, p1), Vector2.Max(p2, p3));
			return new Rectangle(min.X, min.Y, max.X - min.X, max.Y - min.Y);
		}
	}
}
