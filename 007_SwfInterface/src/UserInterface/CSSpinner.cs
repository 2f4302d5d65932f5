/*
 * Shows a bitmap inside a sprite, offset by half its size so it turns about its centre and scaled
 * uniformly. Position moves that inner bitmap, and each Update advances its rotation by dt times
 * the speed, wrapped to 0–360.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;

namespace UserInterface
{
	public class CSSpinner : Sprite {
		public Vector2 Position { get { return new Vector2(mSpinner.X, mSpinner.Y); } set {mSpinner.X = value.X; mSpinner.Y = value.Y; } }
		readonly CSBitmap mSpinner = new CSBitmap();
		float mRotationSpeed = 360; //degrees per second.

		public CSSpinner(string bitmap, Vector2 position, float scale) {
			mSpinner.Path = bitmap;
			mSpinner.Bitmap.X -= mSpinner.Bitmap.Width * .5f; //Center pivot.
			mSpinner.Bitmap.Y -= mSpinner.Bitmap.Height * .5f;
			mSpinner.X = position.X;
			mSpinner.Y = position.Y;
			mSpinner.ScaleX = 
			mSpinner.ScaleY = scale;
			AddChild(mSpinner);
		}

		/// <summary>
		/// From 350 with dt 0.5: 350 + 180 = 530, which wraps to 170.
		/// </summary>
		public void Update(float dt) { mSpinner.RotationZ = (mSpinner.RotationZ + dt * mRotationSpeed) % 360; }
	}
}
