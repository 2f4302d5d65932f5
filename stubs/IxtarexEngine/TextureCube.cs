// Stand-in for the engine's cube texture (Ixtarex.Engine.TextureCube): six faces of one colour, with their mip levels.
namespace Ixtarex.Engine
{
	public class TextureCube : Texture
	{
		public Color Color { get; private set; }
		public int Size { get; private set; }
		public int LevelCount => Size > 0 ? (int)System.Math.Log2(Size) + 1 : 0;

		public static TextureCube FromSolidColor(Color color, int size = 1) => new TextureCube { Color = color, Size = size };
	}
}
