/*
 * Names four interpolation curves, numbered 0 to 3 in declaration order.
 */
namespace Game
{
    public enum CurveID
    {
        EaseOutCircular,
        EaseInOutCircular,
        EaseInOutCubic,
        Lerp
    }
}
