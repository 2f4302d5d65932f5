// Stand-in for the engine's Ixtarex.Engine.MathConstants: angle conversion factors.
namespace Ixtarex.Engine
{
	public static class MathConstants
	{
		public const float DEGREES_TO_RADIANS = (float)(System.Math.PI / 180.0);
		public const float RADIANS_TO_DEGREES = (float)(180.0 / System.Math.PI);
	}
}
