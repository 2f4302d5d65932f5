// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Filters namespace (Flash bitmap filters). A filter
// holds its parameters and packs them into the byte block the renderer reads.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public enum FilterID
	{
		DropShadow = 0,
		Blur = 1,
		Glow = 2,
		ColorMatrix = 6,
	}

	public abstract class Filter
	{
		public abstract FilterID ID { get; }

		protected abstract float[] Params { get; }

		/// <summary>The parameters as consecutive little-endian floats.</summary>
		public byte[] ToByteArray()
		{
			return Pack(Params);
		}

		protected static byte[] Pack(float[] values)
		{
			var bytes = new List<byte>(values.Length * 4);
			foreach (float v in values)
				bytes.AddRange(BitConverter.GetBytes(v));
			return bytes.ToArray();
		}

		protected static float[] ColorParams(Color32 c)
		{
			return new float[] { c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f };
		}
	}

	public class BlurFilter : Filter
	{
		public float BlurX { get; set; }
		public float BlurY { get; set; }
		public int Quality { get; set; } = 1;

		public BlurFilter(float blurX = 4, float blurY = 4, int quality = 1)
		{
			BlurX = blurX;
			BlurY = blurY;
			Quality = quality;
		}

		public override FilterID ID { get { return FilterID.Blur; } }

		protected override float[] Params { get { return new float[] { BlurX, BlurY, Quality }; } }

		public byte[] BlurParamsToByteArray()
		{
			return Pack(new float[] { BlurX, BlurY, Quality });
		}
	}

	public class DropShadowFilter : BlurFilter
	{
		public Color32 Color { get; set; } = new Color32 { A = 255 };
		public float Distance { get; set; }
		/// <summary>Radians.</summary>
		public float Angle { get; set; }
		public float Strength { get; set; } = 1;
		public bool Inner { get; set; }

		public DropShadowFilter()
		{
		}

		public DropShadowFilter(float distance, float angle, float blur, bool inner)
			: base(blur, blur)
		{
			Distance = distance;
			Angle = angle;
			Inner = inner;
		}

		public DropShadowFilter(Color32 color, float distance, float angle, float strength, bool inner)
			: this(distance, angle, 4, inner)
		{
			Color = color;
			Strength = strength;
		}

		public override FilterID ID { get { return FilterID.DropShadow; } }

		protected override float[] Params
		{
			get
			{
				var p = new List<float>(ColorParams(Color)) { Distance, Angle, Strength, Inner ? 1 : 0 };
				return p.ToArray();
			}
		}
	}

	public class GlowFilter : BlurFilter
	{
		public Color32 Color { get; set; }
		public float Strength { get; set; }

		public GlowFilter(Color32 color, float blurX, float blurY, float strength)
			: base(blurX, blurY)
		{
			Color = color;
			Strength = strength;
		}

		public override FilterID ID { get { return FilterID.Glow; } }

		protected override float[] Params
		{
			get
			{
				var p = new List<float>(ColorParams(Color)) { Strength };
				return p.ToArray();
			}
		}
	}

	public class ColorMatrixFilter : Filter
	{
		public Matrix Matrix { get; set; }

		public ColorMatrixFilter(Matrix matrix)
		{
			Matrix = matrix;
		}

		public override FilterID ID { get { return FilterID.ColorMatrix; } }

		protected override float[] Params
		{
			get
			{
				// The rows of the 4x4 matrix, read through the transform of the unit axes.
				var p = new List<float>();
				foreach (var axis in new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) })
				{
					Vector3 row = Matrix.TransformNoTranslate(axis);
					p.Add(row.X); p.Add(row.Y); p.Add(row.Z);
				}
				return p.ToArray();
			}
		}
	}
}
