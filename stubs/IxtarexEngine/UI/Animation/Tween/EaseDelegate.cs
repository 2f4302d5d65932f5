// Stand-in for the engine's Ixtarex.Engine.UI.Animation.Tween.EaseDelegate: an easing curve taking
// (time, start, change, duration) and returning the value at that time.
namespace Ixtarex.Engine.UI.Animation.Tween
{
	public delegate double EaseDelegate(double currentTime, double startValue, double deltaValue, double duration);
}
