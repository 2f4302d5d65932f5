// Stand-in for the engine's Ixtarex.Engine.Vector2i: a pair of integer coordinates.
namespace Ixtarex.Engine
{
	public struct Vector2i
	{
		public int X;
		public int Y;

		public Vector2i(int x, int y) { X = x; Y = y; }

		public override string ToString() => "(" + X + ", " + Y + ")";
	}
}
