// Stand-in for the engine's Ixtarex.Engine.Crashlytics, the crash reporter: it keeps the values crashes would be tagged
// with; no report is ever sent.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class Crashlytics
	{
		readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

		public static Crashlytics Instance { get; } = new Crashlytics();

		bool mStarted;

		public void Start() { mStarted = true; }

		public void SetString(string value, string key) { mValues[key] = value; }
	}
}
