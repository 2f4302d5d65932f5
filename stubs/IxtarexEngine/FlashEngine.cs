// Stand-in for the engine's Ixtarex.Engine.FlashEngine (the native Flash player and renderer). Nothing is
// rendered: render calls draw nothing; settings are stored and read back; SWF files are blank
// placeholders opened by name.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine
{
	public class FlashEngine : IDisposable
	{
		static FlashEngine instance = new FlashEngine();

		public static FlashEngine Instance { get { return instance; } }

		readonly Dictionary<string, SWFFile> files = new Dictionary<string, SWFFile>();
		readonly HashSet<BitmapData> dirtyBitmaps = new HashSet<BitmapData>();
		int lastContext;

		public bool Initialized { get; private set; }
		public float FontScale { get; private set; } = 1.0f;
		float fontMaxScale = 1.0f;
		Vector2 glyphTextureCacheSize = new Vector2(2048, 2048);
		Vector2 bitmapTextureCacheSize = new Vector2(2048, 2048);
		public IntPtr DisplayContext { get; private set; }

		public void EnsureInitialized() { Initialized = true; }

		/// <summary>Told of each display object and tween made; the stand-in keeps no native peer for them.</summary>
		public void OnObjectCreated(object obj) { }

		/// <summary>The open file of that name, opened now if it is not yet.</summary>
		public SWFFile GetFile(string filename)
		{
			lock (files)
			{
				SWFFile file;
				if (!files.TryGetValue(filename, out file))
				{
					file = new SWFFile(filename);
					files.Add(filename, file);
				}
				return file;
			}
		}

		public bool IsFileOpen(string filename)
		{
			lock (files)
				return files.ContainsKey(filename);
		}

		internal void OnFileDisposed(SWFFile file)
		{
			lock (files)
				files.Remove(file.filename);
		}

		public void UpdateActiveTimers(Time dt) { Timer.UpdateAll(); }

		public void GarbageNativeObjects() { }

		public void RemoveDirtyBitmapData(BitmapData bitmap) { dirtyBitmaps.Remove(bitmap); }

		public void ProcessDirtyBitmapData() { dirtyBitmaps.Clear(); }

		public IntPtr CreateDisplayContext() { return new IntPtr(++lastContext); }
		public void ReleaseDisplayContext(IntPtr context) { }
		public void SetDisplayContext(IntPtr context) { DisplayContext = context; }
		public void ExecuteTargetDisplayLists(IntPtr context) { }
		public void ExecuteDisplayLists(IntPtr context) { }

		public void SetFontScale(float scale) { FontScale = scale; }
		public float GetFontMaxScale() { return fontMaxScale; }
		public void SetFontMaxScale(float scale) { fontMaxScale = scale; }
		public Vector2 GetGlyphTextureCacheSize() { return glyphTextureCacheSize; }
		public void SetGlyphTextureCacheSize(Vector2 size) { glyphTextureCacheSize = size; }
		public Vector2 GetBitmapTextureCacheSize() { return bitmapTextureCacheSize; }
		public void SetBitmapTextureCacheSize(Vector2 size) { bitmapTextureCacheSize = size; }

		public void SetBlendMode(IntPtr renderHandler, int blendMode) { }
		public void DisableMask(IntPtr renderHandler) { }
		public void BeginSubmitMask(IntPtr renderHandler) { }
		public void EndSubmitMask(IntPtr renderHandler) { }
		public void AddFilter(IntPtr renderHandler, IntPtr filter, IntPtr blurParams, int filterId) { }
		public void BeginFilter(IntPtr renderHandler, float left, float top, float right, float bottom) { }
		public void EndFilter(IntPtr renderHandler, float left, float top, float right, float bottom) { }

		public static IntPtr CreateCommandList(string name) { return IntPtr.Zero; }
		public static void DestroyCommandList(IntPtr list) { }
		public static void RecycleCommandList(IntPtr list) { }
		public static void SetCommandList(IntPtr list) { }
		public static void ExecuteCommandList(IntPtr list) { }
		public static IntPtr GetMainRenderHandler() { return IntPtr.Zero; }

		public void Dispose()
		{
			lock (files)
				files.Clear();
			Initialized = false;
		}
	}
}
