// Stand-in for Android's Android.App: the activity that the OS creates and starts, and the
// [Activity] attribute of its manifest entry; only what the launcher uses.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Java.Lang.Object
	{
		/// <summary>The intent that started the activity, given by the OS.</summary>
		public Intent Intent { get; set; }
		public Window Window { get; } = new Window();

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}
	}

	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class ActivityAttribute : System.Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public bool ResizeableActivity { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public string Theme { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public bool MultiProcess { get; set; }
		public string Name { get; set; }
	}
}
