// Stand-in for the engine's Android activity, Com.Ixtarex.Android.MainActivity, that the launcher
// activity derives from; the engine's own start happens in MainLoop.Start.
namespace Com.Ixtarex.Android
{
	public class MainActivity : global::Android.App.Activity
	{
	}
}
