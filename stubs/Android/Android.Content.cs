// Stand-in for Android's Android.Content.Intent: the string extras that start an activity.
using System.Collections.Generic;

namespace Android.Content
{
	public class Intent : Java.Lang.Object
	{
		readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		public Intent PutExtra(string name, string value)
		{
			extras[name] = value;
			return this;
		}

		/// <summary>The extra of that name, or null when there is none.</summary>
		public string GetStringExtra(string name)
		{
			string value;
			return extras.TryGetValue(name, out value) ? value : null;
		}
	}
}
