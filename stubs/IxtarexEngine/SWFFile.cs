// Stand-in for the engine's Ixtarex.Engine.SWFFile (an opened SWF file). The game's SWF files are blank
// placeholders: a file has its name and imports nothing.
using System;
using System.Text;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine
{
	public class SWFFile : IDisposable
	{
		public readonly string filename;

		public SWFFile(string filename)
		{
			this.filename = filename;
		}

		public bool IsDisposed { get; private set; }

		public int getImportURLCount() { return 0; }

		/// <summary>Writes the index-th import path into url; a placeholder has none.</summary>
		public void getImportURL(int index, StringBuilder url, int capacity)
		{
			throw new ArgumentOutOfRangeException(nameof(index));
		}

		public static float GetCameraDistance() { return 0; }
		public static void BeginRender(AxisBox2 viewport) { }
		public static void PreRender(Stage stage) { }
		public static void EndRender() { }

		public void Dispose()
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			FlashEngine.Instance.OnFileDisposed(this);
		}
	}
}
