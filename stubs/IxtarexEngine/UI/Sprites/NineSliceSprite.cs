// Stand-in for the engine's Ixtarex.Engine.UI.Sprites.NineSliceSprite: a bitmap drawn into a box of any
// size, its borders kept unscaled and its centre stretched. Nothing is drawn; the box and borders
// are kept.
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Sprites
{
	public class NineSliceSprite : InteractiveObject
	{
		BitmapData bitmapData;
		float boxWidth, boxHeight;

		public NineSliceSprite()
		{
		}

		/// <summary>Loads the bitmap from filename; a zero width or height takes the bitmap's.</summary>
		public NineSliceSprite(string filename, float width, float height, float centerSize, float offsetX, float offsetY, float rotation)
		{
			BitmapData = BitmapData.FromFile(filename);
			CenterSize = centerSize;
			Resize(width > 0 ? width : (bitmapData?.Width ?? 0), height > 0 ? height : (bitmapData?.Height ?? 0));
		}

		public float CenterSize { get; set; }
		public float BorderTop { get; set; }
		public float BorderBottom { get; set; }
		public float BorderLeft { get; set; }
		public float BorderRight { get; set; }

		public BitmapData BitmapData
		{
			get { return bitmapData; }
			set { bitmapData = value; InvalidateCache(); }
		}

		public void Resize(float width, float height)
		{
			boxWidth = width;
			boxHeight = height;
			InvalidateCache();
		}

		public override float Width
		{
			get { return boxWidth * System.Math.Abs(ScaleX); }
			set { Resize(value / System.Math.Abs(ScaleX == 0 ? 1 : ScaleX), boxHeight); }
		}

		public override float Height
		{
			get { return boxHeight * System.Math.Abs(ScaleY); }
			set { Resize(boxWidth, value / System.Math.Abs(ScaleY == 0 ? 1 : ScaleY)); }
		}

		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0, 0, boxWidth, boxHeight);
		}
	}
}
