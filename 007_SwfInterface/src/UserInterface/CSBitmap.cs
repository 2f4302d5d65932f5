/*
 * Wraps one child Bitmap whose pixel data is read from a file path. Setting Path to a non-empty
 * string loads it through BitmapData.FromFile, and null or empty unloads it. Being added to the
 * stage loads again from the stored path, and removal from the stage unloads.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
	public class CSBitmap : Control
	{

		#region Properties

		public string Path
		{
			get { return mPath; }
			set
			{
				// Null is stored as empty, so Path never returns null and assigning null unloads
				// just as an empty string does.
				mPath = value ?? string.Empty;
				if (mPath == string.Empty)
				{
					UnloadBitmap();
				}
				else
				{
					LoadBitmap();
				}
			}
		}
		public Bitmap Bitmap { get; } = new Bitmap(null, true);

		#endregion

		#region Constructors

		public CSBitmap():
			this(null)
		{

		}

		#endregion

		private string mPath = string.Empty;

		public CSBitmap(string path)
		{
			RemovedFromStage += OnRemoved;
			AddedToStage += OnAddedToStage;
			Bitmap.Name = "bitmap";
			AddChild(Bitmap);
			// Runs the Path setter, so a non-empty path is loaded at construction, before the
			// control reaches the stage.
			Path = path;
		}

		private void OnAddedToStage(object sender, System.EventArgs e)
		{
			LoadBitmap();
		}

		public CSBitmap(string path, float width, float height)
			: this(path)
		{
			Bitmap.Width = width;
			Bitmap.Height = height;
		}

		private void LoadBitmap()
		{
			if (!string.IsNullOrEmpty(mPath))
			{
				Bitmap.BitmapData = BitmapData.FromFile(mPath);
			}
		}

		private void UnloadBitmap()
		{
			// Only mutable bitmap data is cleared; immutable data is left alone before it is released.
			if (Bitmap?.BitmapData != null && Bitmap.BitmapData.Mutable)
			{
				Bitmap.BitmapData.Clear();
			}
			
			Bitmap.BitmapData = null;
		}

		private void OnRemoved(object sender, System.EventArgs e)
		{
			RemovedFromStage -= OnRemoved;
			UnloadBitmap();
		}
	}
}
