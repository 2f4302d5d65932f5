/*
 * Holds the settings for one tween: optional target values, timing, repeat and yoyo flags, an
 * ease, and four callbacks that each have a parameter. The settings can be set through the
 * properties or the all-optional constructor, or copied from a loose object by FromObject.
 * TweenMax.To uses FromObject to turn its vars object into these arguments before handing them to
 * TweenLite.To.
 */
using System;
using Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface
{
	/// <summary>
	/// What a TweenLite animates and how: each target value left null is not animated.
	/// </summary>
	public class TweenLiteArgs
	{
		public float? X { get; set; }
		public float? Y { get; set; }
		public float? ScaleX { get; set; }
		public float? ScaleY { get; set; }
		public float? Width { get; set; }
		public float? Height { get; set; }
		public float? RotationX { get; set; }
		public float? RotationY { get; set; }
		public float? RotationZ { get; set; }
		public float? Alpha { get; set; }
		public float? Brightness { get; set; }
		public float? Saturation { get; set; }
		public float? Contrast { get; set; }
		/// <summary>Control point then end point of a quadratic path: x1, y1, x2, y2.</summary>
		public float[] BezierProp { get; set; }
		/// <summary>0xRRGGBB.</summary>
		public int? Tint { get; set; }
		/// <summary>
		/// Milliseconds, or updates when UseFrame is set; 0 by default.
		/// </summary>
		public long Delay { get; set; }
		/// <summary>Extra runs; a negative value repeats until killed.</summary>
		public int Repeat { get; set; }
		/// <summary>Counts duration and delay in updates instead of milliseconds.</summary>
		public bool UseFrame { get; set; }
		public bool UseYoyo { get; set; }
		public EaseDelegate Ease { get; set; }
		public TweenDelegate OnComplete { get; set; }
		public object OnCompleteParam { get; set; }
		public TweenDelegate OnStart { get; set; }
		public object OnStartParam { get; set; }
		public TweenDelegate OnUpdate { get; set; }
		public object OnUpdateParam { get; set; }
		public TweenDelegate OnRepeat { get; set; }
		public object OnRepeatParam { get; set; }

		/// <summary>
		/// Leaves every target null and the timing fields at their defaults, which is the state
		/// FromObject starts from.
		/// </summary>
		public TweenLiteArgs()
		{
		}

		/// <summary>
		/// Every argument is optional, so callers name only what they need, e.g. new
		/// TweenLiteArgs(alpha: 0, delay: 200). The defaults match what the parameterless
		/// constructor leaves.
		/// </summary>
		public TweenLiteArgs(float? x = null, float? y = null, float? scaleX = null, float? scaleY = null,
			float? width = null, float? height = null, float? rotationX = null, float? rotationY = null, float? rotationZ = null,
			float? alpha = null, float? brightness = null, float? saturation = null, float? contrast = null,
			float[] bezierProp = null, int? tint = null, long delay = 0, int repeat = 0, bool useFrame = false, bool useYoyo = false,
			EaseDelegate ease = null, TweenDelegate onComplete = null, object onCompleteParam = null,
			TweenDelegate onStart = null, object onStartParam = null, TweenDelegate onUpdate = null, object onUpdateParam = null,
			TweenDelegate onRepeat = null, object onRepeatParam = null)
		{
			X = x; Y = y; ScaleX = scaleX; ScaleY = scaleY; Width = width; Height = height;
			RotationX = rotationX; RotationY = rotationY; RotationZ = rotationZ; Alpha = alpha;
			Brightness = brightness; Saturation = saturation; Contrast = contrast; BezierProp = bezierProp; Tint = tint;
			Delay = delay; Repeat = repeat; UseFrame = useFrame; UseYoyo = useYoyo; Ease = ease;
			OnComplete = onComplete; OnCompleteParam = onCompleteParam; OnStart = onStart; OnStartParam = onStartParam;
			OnUpdate = onUpdate; OnUpdateParam = onUpdateParam; OnRepeat = onRepeat; OnRepeatParam = onRepeatParam;
		}

		/// <summary>
		/// Reads the public properties of vars whose names match these properties, ignoring case
		/// (e.g. new { x, alpha, onComplete }).
		/// </summary>
		public static TweenLiteArgs FromObject(object vars)
		{
			// Starting from defaults means any property that vars leaves out keeps its default; a
			// null vars returns this default set unchanged.
			var args = new TweenLiteArgs();
			if (vars == null)
				return args;
			// GetProperties returns only public properties, so public fields declared on vars are
			// not read.
			foreach (var source in vars.GetType().GetProperties())
			{
				// A name with no matching property, such as a misspelt one, is skipped without
				// error.
				var target = typeof(TweenLiteArgs).GetProperty(source.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
				if (target == null)
					continue;
				object value = source.GetValue(vars);
				// For a nullable target such as float?, the conversion aims at float, because
				// Convert.ChangeType cannot produce a Nullable type.
				Type type = Nullable.GetUnderlyingType(target.PropertyType) ?? target.PropertyType;
				// Example: an int 100 for X is not a float but is IConvertible, so it becomes
				// 100f. A float for X, a delegate for OnComplete, or a null pass through as they
				// are. A string that does not parse as a number, given for X, makes ChangeType
				// throw.
				if (value != null && !type.IsInstanceOfType(value) && value is IConvertible)
					value = Convert.ChangeType(value, type);
				// A value that is neither of the target type nor IConvertible reaches here
				// unchanged, and SetValue then throws ArgumentException.
				target.SetValue(args, value);
			}
			return args;
		}
	}
}
