/*
 * Swaps a Flash clip's first child for a stretchable nine-slice sprite built from a bitmap of that
 * child's shape. Once the clip is added to the stage, ReplaceAll draws the shape into BitmapData,
 * builds a NineSliceSprite whose borders are fractions of the bitmap size, and makes that sprite
 * the only child. If the event arrives off the executing thread, ReplaceAll is posted to the
 * context instead. Resize calls made before the sprite exists are held in mStoredResizeDimensions,
 * applied during the build, then cleared.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Sprites;
using System;

namespace SwfInterface
{
	public class SwfNineSlice : SwfMovieClip
	{
		#region Public structs
		/// <summary>
		/// Border sizes as fractions: Left and Right scale with the bitmap's width, Top and Bottom
		/// with its height. Every constructor clamps them to 0..1, but fields assigned directly are
		/// not clamped.
		/// </summary>
		public struct BorderParams
		{
			public float Left;
			public float Right;
			public float Top;
			public float Bottom;

			public BorderParams(float left, float right, float top, float bottom)
			{
				Left = GameMath.Clamp01(left);
				Right = GameMath.Clamp01(right);
				Top = GameMath.Clamp01(top);
				Bottom = GameMath.Clamp01(bottom);
			}

			public BorderParams(float horizontal, float vertical)
			{
				Right = Left = GameMath.Clamp01(horizontal);
				Bottom = Top = GameMath.Clamp01(vertical);
			}

			public BorderParams(float sides)
			{
				Bottom = Top = Right = Left = GameMath.Clamp01(sides);
			}
		}
		#endregion

		#region Private Constants
		/// <summary>
		/// Default fraction for all four sides; a 100x50 bitmap gets 48 px left and right borders
		/// and 24 px top and bottom borders.
		/// </summary>
		private const float kDefaultBorder = .48f;
		#endregion

		#region Private Properties
		private Ixtarex.Engine.UI.Sprites.NineSliceSprite RawNineSlice { get; set; }
		private UserInterface.UIGameSwfManager GameSwfManager => GameApplication.Instance?.World.GetGlobalComponent<Common.LegoSWFComponentBase>().Root is UserInterface.LayerManager manager ? manager.GameSwfManager : null;
		#endregion

		#region Private Fields
		private BitmapData mBitmapData;
		/// <summary>
		/// Sizes requested before the sprite exists; a zero width or height tells ReplaceAll to use
		/// the clip's own size for that axis.
		/// </summary>
		private Rectangle mStoredResizeDimensions = new Rectangle();
		private BorderParams mBorder = new BorderParams(kDefaultBorder);
		#endregion

		public SwfNineSlice()
		{
			AddedToStage += OnAddedToStage;
		}

		public void ResizeWidth(float width)
		{
			if (RawNineSlice == null)
			{
				// The stored height is kept, so separate width and height calls made before setup
				// add up.
				mStoredResizeDimensions = new Rectangle(0, 0, width, mStoredResizeDimensions.Height);
			}
			else RawNineSlice.Width = width;
		}

		public void ResizeHeight(float height)
		{
			if (RawNineSlice == null)
			{
				mStoredResizeDimensions = new Rectangle(0, 0, mStoredResizeDimensions.Width, height);
			}
			else RawNineSlice.Height = height;
		}

		public void Resize(float width, float height)
		{
			if (RawNineSlice == null)
			{
				mStoredResizeDimensions = new Rectangle(0, 0, width, height);
			}
			else RawNineSlice.Resize(width, height);
		}

		public BorderParams Border
		{
			get
			{
				return mBorder;
			}
			set
			{
				mBorder = value;

				// Before the sprite exists, the fractions are only stored, and ReplaceAll converts
				// them to pixels when it builds the sprite.
				if (RawNineSlice != null)
				{
					RawNineSlice.BorderBottom = mBitmapData.Height * mBorder.Bottom;
					RawNineSlice.BorderTop = mBitmapData.Height * mBorder.Top;
					RawNineSlice.BorderLeft = mBitmapData.Width * mBorder.Left;
					RawNineSlice.BorderRight = mBitmapData.Width * mBorder.Right;
				}
			}
		}

		#region Private Methods
		private void OnAddedToStage(object sender, EventArgs e)
		{
			if (!GameApplication.Instance.Context.IsOnExecutingThread)
				GameApplication.Instance.Context.Post(x => ReplaceAll(), null);
			else ReplaceAll();
		}

		private void ReplaceAll()
		{
			// Only the first child is checked; if it is already a NineSliceSprite it is adopted
			// and the scale reset, with no rebuild.
			DisplayObject currentChild = GetChildAt(0);

			if (currentChild is NineSliceSprite sprite)
			{
				RawNineSlice = sprite;
				ScaleX = ScaleY = 1;
			}
			else if (currentChild != null)
			{
				// Width and Height are read before the scale is reset to 1, so the sprite later
				// takes the clip's on-stage size, truncated to whole pixels.
				Rectangle startingBounds = new Rectangle(0, 0, (int)Width, (int)Height);

				ScaleX = ScaleY = 1;

				// Find the shape within the Flash container
				Shape shape = TryGetShape(currentChild);

				// The previous bitmap and sprite are disposed before being replaced, so a repeated
				// stage addition does not keep the old ones alive.
				mBitmapData?.Dispose();

				if (RawNineSlice != null)
				{
					RawNineSlice.Dispose();
					RawNineSlice = null;
				}

				// Create the BitmapData and NineSliceSprite from it
				mBitmapData = new BitmapData((int)currentChild.Width, (int)currentChild.Height, true);
				// The shape found beneath the child is drawn into a transparent bitmap sized from
				// the child's truncated width and height.
				mBitmapData.Draw(shape);

				// Set up NineSlice from BitmapData and set it up initially
				RawNineSlice = new NineSliceSprite
				{
					BitmapData = mBitmapData,
					BorderBottom = mBitmapData.Height * mBorder.Bottom,
					BorderTop = mBitmapData.Height * mBorder.Top,
					BorderLeft = mBitmapData.Width * mBorder.Left,
					BorderRight = mBitmapData.Width * mBorder.Right
				};
				// A stored dimension overrides the starting size only when positive; after
				// ResizeWidth(500) on a 200x40 clip, the sprite becomes 500x40.
				RawNineSlice.Resize(mStoredResizeDimensions.Width > 0 ? mStoredResizeDimensions.Width : startingBounds.Width, mStoredResizeDimensions.Height > 0 ? mStoredResizeDimensions.Height : startingBounds.Height);
				// startingBounds always has origin 0,0, so the sprite sits at this clip's origin.
				RawNineSlice.X = startingBounds.X;
				RawNineSlice.Y = startingBounds.Y;

				// Add the final object to the display list
				RemoveAllChildren();
				AddChild(RawNineSlice);
				// Stored sizes are cleared, so a later rebuild falls back to the clip's own size.
				mStoredResizeDimensions = new Rectangle();
			}
			else
			{
				// Reached only when the clip has no first child.
				Common.LogUtils.Error("Unable to find shape. Ensure that the Flash container used only has 1 child and that it is the image shape.");
			}
		}

		/// <summary>
		/// Walks down first children until it meets a Shape; returns null for a disposed object, an
		/// empty container or any other non-container.
		/// </summary>
		private Shape TryGetShape(DisplayObject clip)
		{
			if (clip.IsDisposed) return null;

			if (clip is Shape sh)
			{
				return sh;
			}

			if (clip is DisplayObjectContainer container && container.NumChildren > 0)
			{
				return TryGetShape(container.GetChildAt(0));
			}

			return null;
		}
		#endregion

		#region IDispose
		/// <summary>
		/// The base is disposed first, then the bitmap and sprite held here are released and nulled
		/// so later code sees them as absent.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			mBitmapData?.Dispose();
			mBitmapData = null;

			RawNineSlice?.Dispose();
			RawNineSlice = null;
		}
		#endregion
	}
}
