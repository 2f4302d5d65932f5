// Stand-in for Android's Android.Graphics.Rect: a rectangle of integer edges.
namespace Android.Graphics
{
	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;

		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left; Top = top; Right = right; Bottom = bottom;
		}

		public void Set(Rect src)
		{
			Left = src.Left; Top = src.Top; Right = src.Right; Bottom = src.Bottom;
		}

		public int Height() => Bottom - Top;
	}
}
