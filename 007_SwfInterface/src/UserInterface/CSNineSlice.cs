/*
 * A nine-slice sprite built from a file that forwards its size and centre size, passes zeros for
 * the remaining base arguments, and disposes its bitmap data before base disposal.
 */
using Ixtarex.Engine.UI.Sprites;

namespace UserInterface
{
	public class CSNineSlice : NineSliceSprite
	{
		public CSNineSlice(string filename) : base(filename, 0, 0, 0, 0, 0, 0) { }
		public CSNineSlice(string filename, float width, float height, float centerSize = 2) : base(filename, width, height, centerSize, 0, 0, 0) { }

		public override void Dispose ()
		{
			if (BitmapData != null) {
				BitmapData.Dispose();
			}
			
			base.Dispose ();
		}
	}
}
