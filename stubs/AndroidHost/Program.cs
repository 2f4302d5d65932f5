// Stand-in for the phone's OS: starts the launcher activity as Android would. The command line, if
// any, joined with ':', becomes the start intent's "phantomArgs" extra; then the activity is created and
// its OnCreate called (which runs the engine until the game quits or the process is stopped).
using Android.Content;
using XaLaunchGARRONIA;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			XamarinMainActivity activity = new XamarinMainActivity();
			activity.Intent = new Intent();
			if (args.Length > 0)
				activity.Intent.PutExtra("phantomArgs", string.Join(":", args));
			activity.OnCreate(null);
			return 0;
		}
	}
}
