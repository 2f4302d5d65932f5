// Stand-in for the engine's Ixtarex.Engine.LoadingEventArgs: the scene file that finished loading.
using System;

namespace Ixtarex.Engine
{
	public class LoadingEventArgs : EventArgs
	{
		public string Path { get; }

		public LoadingEventArgs(string path)
		{
			Path = path;
		}
	}
}
