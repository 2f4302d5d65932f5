/*
 * Drives a named property from a curve. The curve's output is treated as a fraction, mapped onto
 * the Values range, and written to every reference the owning component resolves for PropertyName.
 * References are resolved again on the next Update or AddAutoKey after the name changes. A
 * non-looping track raises Ended when playback crosses its last key.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Linq;

namespace Ixtarex.Engine
{
	public class AnimationTrack
	{
		private Curve curve;

		private float lastTime;

		private System.Collections.Generic.IEnumerable<PropertyReference> properties;

		private string propertyName;

		private bool dirty;

		public string PropertyName
		{
			get
			{
				return propertyName;
			}
			set
			{
				if (propertyName != value)
				{
					propertyName = value;
					// This marks the cached references as stale. The constructor's assignment of
					// "" also sets it, because the field starts as null, so the first Update
					// always resolves the references.
					dirty = true;
				}
			}
		}

		public bool Loop
		{
			get
			{
				return Curve.AfterWrapMode == CurveWrapMode.Loop;
			}
			set
			{
				Curve.AfterWrapMode = (value ? CurveWrapMode.Loop : CurveWrapMode.Clamp);
			}
		}

		public Time Length
		{
			get
			{
				int keyCount = Curve.KeyCount;
				// Length is the X value, in seconds, of the last key, and zero when the curve has
				// no keys.
				if (keyCount <= 0)
				{
					return Time.Zero;
				}
				return Time.FromSeconds(Curve.GetKey(keyCount - 1).Value.X);
			}
		}

		public Curve Curve
		{
			get
			{
				return curve;
			}
			set
			{
				curve = value;
				if (curve == null)
				{
					curve = new Curve
					{
						{
							Vector2.Zero,
							CurveInterpolation.Cubic
						},
						{
							Vector2.One,
							CurveInterpolation.Cubic
						}
					};
				}
			}
		}

		public Range<float> Values
		{
			get;
			set;
		}

		public event System.Action<AnimationTrack> Ended;

		public AnimationTrack()
		{
			PropertyName = "";
			Curve = new Curve
			{
				{
					Vector2.Zero,
					CurveInterpolation.Cubic
				},
				{
					Vector2.One,
					CurveInterpolation.Cubic
				}
			};
			Values = new Range<float>(0f, 1f);
			properties = null;
		}

		public void Update(AnimationComponent component, Time time)
		{
			float seconds = time.Seconds;
			if (dirty)
			{
				ParsePropertyName(component);
			}
			if (properties != null)
			{
				float t = Curve.Evaluate(seconds);
				// For example, Values 0..10 and a curve value of 0.5 give 5.
				float value = GameMath.Lerp(Values.Min, Values.Max, t);
				foreach (PropertyReference property in properties)
				{
					property.SetValue(value);
				}
			}
			if (!Loop)
			{
				float lengthSeconds = Length.Seconds;
				// Ended fires once per crossing. With a length of 2, a previous time of 1.9 and a
				// current time of 2.1, it fires, and on the next call lastTime is 2.1, so it does
				// not fire again.
				if (lastTime < lengthSeconds && lengthSeconds < seconds)
				{
					this.Ended?.Invoke(this);
				}
			}
			lastTime = seconds;
		}

		private void ParsePropertyName(AnimationComponent component)
		{
			if (dirty)
			{
				dirty = false;
				properties = component.CreatePropertyReferences(PropertyName);
			}
		}

		public void AddAutoKey(AnimationComponent component, Time time)
		{
			if (dirty)
			{
				ParsePropertyName(component);
			}
			if (properties != null)
			{
				// This is the inverse of the mapping in Update and reads only the first reference.
				// With Values 0..10 and a current value of 5, the new key is (time, 0.5).
				float value = ((float)properties.First().GetValue() - Values.Min) / (Values.Max - Values.Min);
				Curve.Add(new Vector2(time.Seconds, value), CurveInterpolation.Cubic);
			}
		}
	}
}
