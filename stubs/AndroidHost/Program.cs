// Stand-in for the phone's OS: starts the launcher activity as Android would.
using System;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("AndroidHost: the launcher is not in the build yet");
			return 0;
		}
	}
}
