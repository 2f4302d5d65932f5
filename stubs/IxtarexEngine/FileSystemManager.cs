// Stand-in for the engine's Ixtarex.Engine.FileSystemManager: the system that mounts the game's data, save and cache folders.
using System.IO;

namespace Ixtarex.Engine
{
	public class FileSystemManager : ISystem
	{
		void ISystem.OnCreate()
		{
			var app = GameApplication.Instance;
			GlfStream.DataPath = app.DataPath;
			GlfStream.SavePath = Path.Combine(app.RootPath, "save");
			GlfStream.CachePath = Path.Combine(app.RootPath, "cache");
			Directory.CreateDirectory(GlfStream.SavePath);
			Directory.CreateDirectory(GlfStream.CachePath);
		}

		void ISystem.OnUpdate(double dt) { }
		void ISystem.OnDestroy() { }
	}
}
