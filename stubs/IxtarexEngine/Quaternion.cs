// Stand-in for the engine's Ixtarex.Engine.Quaternion (rotation; X, Y, Z, W laid out as the native side reads it).
// Euler angles in degrees: X pitch, Y yaw, Z roll, applied roll, then pitch, then yaw.
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float X, Y, Z, W;

		public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

		public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

		public static Quaternion FromAngleAxis(Angle angle, Vector3 axis)
		{
			var a = axis.Normalized;
			var h = angle.Radians * 0.5f;
			var s = (float)System.Math.Sin(h);
			return new Quaternion(a.X * s, a.Y * s, a.Z * s, (float)System.Math.Cos(h));
		}

		public static Quaternion FromYawPitchRoll(float yaw, float pitch, float roll)
			=> FromAngleAxis(Angle.FromRadians(yaw), Vector3.Up) * FromAngleAxis(Angle.FromRadians(pitch), Vector3.Right) * FromAngleAxis(Angle.FromRadians(roll), Vector3.Front);

		public static Quaternion FromYawPitchRoll(Angle yaw, Angle pitch, Angle roll)
			=> FromYawPitchRoll(yaw.Radians, pitch.Radians, roll.Radians);

		public static Quaternion FromEulerDeg(Vector3 deg)
			=> FromYawPitchRoll(deg.Y * Angle.Deg2Rad, deg.X * Angle.Deg2Rad, deg.Z * Angle.Deg2Rad);

		public Vector3 EulerDeg => ToEulerDeg();

		public Vector3 ToEulerDeg()
		{
			// inverse of FromYawPitchRoll (Y, then X, then Z)
			var m = ToMatrix();
			float sp = -m[1, 2];
			sp = System.Math.Max(-1f, System.Math.Min(1f, sp));
			float pitch = (float)System.Math.Asin(sp), yaw, roll;
			if (System.Math.Abs(sp) < 0.9999f)
			{
				yaw = (float)System.Math.Atan2(m[0, 2], m[2, 2]);
				roll = (float)System.Math.Atan2(m[1, 0], m[1, 1]);
			}
			else
			{
				yaw = (float)System.Math.Atan2(-m[2, 0], m[0, 0]);
				roll = 0;
			}
			return new Vector3(pitch, yaw, roll) * Angle.Rad2Deg;
		}

		// rotation matrix, m[row, col], acting on column vectors
		float[,] ToMatrix()
		{
			float xx = X * X, yy = Y * Y, zz = Z * Z, xy = X * Y, xz = X * Z, yz = Y * Z, wx = W * X, wy = W * Y, wz = W * Z;
			return new float[3, 3]
			{
				{ 1 - 2 * (yy + zz), 2 * (xy - wz), 2 * (xz + wy) },
				{ 2 * (xy + wz), 1 - 2 * (xx + zz), 2 * (yz - wx) },
				{ 2 * (xz - wy), 2 * (yz + wx), 1 - 2 * (xx + yy) },
			};
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			var f = from.Normalized; var t = to.Normalized;
			float d = Vector3.Dot(f, t);
			if (d >= 1f - 1e-6f) return Identity;
			if (d <= -1f + 1e-6f)
			{
				var axis = Vector3.Cross(Vector3.Right, f);
				if (axis.LengthSquared < 1e-6f) axis = Vector3.Cross(Vector3.Up, f);
				return FromAngleAxis(Angle.FromRadians((float)System.Math.PI), axis);
			}
			var c = Vector3.Cross(f, t);
			return new Quaternion(c.X, c.Y, c.Z, 1 + d).Normalized;
		}

		/// <summary>Rotation that turns Front towards forward, with up kept as near as it goes.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			var f = forward.Normalized;
			if (f.LengthSquared == 0) return Identity;
			var r = Vector3.Cross(up, f).Normalized;
			if (r.LengthSquared == 0) return FromToRotation(Vector3.Front, f);
			var u = Vector3.Cross(f, r);
			// columns r, u, f
			float m00 = r.X, m01 = u.X, m02 = f.X, m10 = r.Y, m11 = u.Y, m12 = f.Y, m20 = r.Z, m21 = u.Z, m22 = f.Z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0)
			{
				float s = (float)System.Math.Sqrt(tr + 1) * 2;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)System.Math.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)System.Math.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)System.Math.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q.Normalized;
		}

		public static float Dot(Quaternion a, Quaternion b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W;

		public static Angle AngleBetween(Quaternion a, Quaternion b)
		{
			float d = System.Math.Min(1f, System.Math.Abs(Dot(a.Normalized, b.Normalized)));
			return Angle.FromRadians(2 * (float)System.Math.Acos(d));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float d = Dot(a, b);
			if (d < 0) { b = new Quaternion(-b.X, -b.Y, -b.Z, -b.W); d = -d; }
			if (d > 0.9995f)
				return new Quaternion(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t, a.W + (b.W - a.W) * t).Normalized;
			float th = (float)System.Math.Acos(d), s = (float)System.Math.Sin(th);
			float wa = (float)System.Math.Sin((1 - t) * th) / s, wb = (float)System.Math.Sin(t * th) / s;
			return new Quaternion(a.X * wa + b.X * wb, a.Y * wa + b.Y * wb, a.Z * wa + b.Z * wb, a.W * wa + b.W * wb);
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, Angle maxDelta)
		{
			float angle = AngleBetween(from, to).Radians;
			if (angle == 0) return to;
			return Slerp(from, to, System.Math.Min(1f, maxDelta.Radians / angle));
		}

		public bool IsNaN => float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z) || float.IsNaN(W);
		public bool IsValid => float.IsFinite(X) && float.IsFinite(Y) && float.IsFinite(Z) && float.IsFinite(W) && Length > 0;
		public float Length => (float)System.Math.Sqrt(Dot(this, this));
		public Quaternion Normalized { get { var l = Length; return l > 0 ? new Quaternion(X / l, Y / l, Z / l, W / l) : Identity; } }
		public Quaternion Conjugate() => new Quaternion(-X, -Y, -Z, W);
		public Quaternion Inverse() { var n = Dot(this, this); return n > 0 ? new Quaternion(-X / n, -Y / n, -Z / n, W / n) : Identity; }

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
			a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
			a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
			a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.X, q.Y, q.Z);
			var t = 2f * Vector3.Cross(u, v);
			return v + q.W * t + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public bool Equals(Quaternion o) => this == o;
		public override bool Equals(object obj) => obj is Quaternion q && this == q;
		public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);
		public override string ToString() => $"({X}, {Y}, {Z}, {W})";
	}
}
