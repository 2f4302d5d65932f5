// Stand-in for the engine's 4x4 matrix (Ixtarex.Engine.Matrix4): row-major, row vectors, translation in the fourth row.
namespace Ixtarex.Engine
{
	public struct Matrix4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static readonly Matrix4 Identity = new Matrix4 { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

		public Vector3 Translation
		{
			get => new Vector3(M41, M42, M43);
			set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
		}

		public static Matrix4 Multiply(Matrix4 a, Matrix4 b) => new Matrix4
		{
			M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
			M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
			M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
			M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
			M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
			M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
			M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
			M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
			M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
			M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
			M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
			M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
			M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
			M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
			M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
			M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44,
		};

		public static Matrix4 operator *(Matrix4 a, Matrix4 b) => Multiply(a, b);

		/// <summary>The vector transformed by the matrix (as the row vector v * m).</summary>
		public static Vector4 operator *(Matrix4 m, Vector4 v) => new Vector4(
			v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41,
			v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42,
			v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43,
			v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44);

		public static bool operator ==(Matrix4 a, Matrix4 b) => a.Equals(b);
		public static bool operator !=(Matrix4 a, Matrix4 b) => !a.Equals(b);
		public bool Equals(Matrix4 o) =>
			M11 == o.M11 && M12 == o.M12 && M13 == o.M13 && M14 == o.M14 &&
			M21 == o.M21 && M22 == o.M22 && M23 == o.M23 && M24 == o.M24 &&
			M31 == o.M31 && M32 == o.M32 && M33 == o.M33 && M34 == o.M34 &&
			M41 == o.M41 && M42 == o.M42 && M43 == o.M43 && M44 == o.M44;
		public override bool Equals(object obj) => obj is Matrix4 m && Equals(m);
		public override int GetHashCode() => System.HashCode.Combine(M11, M22, M33, M44, M41, M42, M43);
	}
}
