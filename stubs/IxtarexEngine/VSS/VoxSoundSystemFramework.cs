// Stand-in for the audio framework's action tables (Ixtarex.VSS): no sound bank is loaded, so both maps start empty.
using System.Collections.Generic;

namespace Ixtarex.VSS
{
	public static class VoxSoundSystemFramework
	{
		public static Dictionary<string, string> actionGUIDtoLabel = new Dictionary<string, string>();
		public static Dictionary<string, string> actionLabeltoGUID = new Dictionary<string, string>();
	}
}
