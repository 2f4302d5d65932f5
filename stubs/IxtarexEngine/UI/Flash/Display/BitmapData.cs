// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.BitmapData (pixels of a bitmap). Nothing is
// drawn: a bitmap has a size, and an image file gives it the size its header names.
using System;
using System.IO;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class BitmapData : IDisposable
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public bool Transparent { get; private set; }
		/// <summary>Whether the pixels may be changed (not for bitmaps loaded from a file).</summary>
		public bool Mutable { get; private set; }
		public string Path { get; private set; }
		public bool IsDisposed { get; private set; }

		public BitmapData(int width, int height, bool transparent = true)
		{
			Width = width;
			Height = height;
			Transparent = transparent;
			Mutable = true;
		}

		/// <summary>A bitmap of the texture's size that shows it, or null for no texture.</summary>
		public static BitmapData FromTexture(Texture2D texture)
		{
			return texture == null ? null : new BitmapData(texture.Width, texture.Height) { Mutable = false };
		}

		/// <summary>A bitmap of a PNG game file's size, or null when the file is missing or not a PNG.</summary>
		public static BitmapData FromFile(string path)
		{
			string file = string.IsNullOrEmpty(path) ? null : GlfStream.Resolve(path);
			if (file == null)
				return null;
			byte[] header = new byte[24];
			using (FileStream stream = File.OpenRead(file))
			{
				if (stream.Read(header, 0, 24) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
					return null;
			}
			int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
			int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
			return new BitmapData(width, height, true) { Mutable = false, Path = path };
		}

		public void Draw(DisplayObject source)
		{
			Draw(source, Matrix.Identity);
		}

		public void Draw(DisplayObject source, Matrix matrix)
		{
		}

		public void Clear()
		{
		}

		internal void RenderList(IntPtr renderHandler)
		{
		}

		internal void Display(IntPtr renderHandler, DisplayParams displayParams)
		{
		}

		internal void DisplayAlphaMask(IntPtr renderHandler, DisplayParams displayParams, BitmapData mask, Matrix maskMatrix)
		{
		}

		public void Dispose()
		{
			IsDisposed = true;
		}
	}
}
