// Stand-in for the engine's Ixtarex.Engine.EmbeddedAnimatorComponent: an animator that plays the clips embedded in a
// Collada file. The renderer's file reader is not rebuilt, so the animator has no clips: time runs on the world's clock
// (scaled by TimeScale) and a clip that is not looping ends at once, raising "clipEnd" once for each play.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class EmbeddedAnimatorComponent : BaseAnimatorComponent
	{
		readonly List<string> clipNames = new List<string>();
		readonly Dictionary<string, int> clipValues = new Dictionary<string, int>();
		int currentClip = -1;
		float timeMS;
		bool ended;

		public bool Loop { get; set; }
		public float TimeScale { get; set; } = 1f;

		/// <summary>Time in the current clip; setting it plays the clip again from there.</summary>
		public float TimeMS { get => timeMS; set { timeMS = value; ended = false; } }
		public float Time { get => TimeMS / 1000f; set => TimeMS = value * 1000f; }

		public int ClipCount => clipNames.Count;
		public string GetClipName(int idx) => idx >= 0 && idx < clipNames.Count ? clipNames[idx] : null;
		public int GetClipIndex(string name) => clipNames.IndexOf(name);
		/// <summary>Length in seconds (0 for a clip it does not have).</summary>
		public float GetClipLength(int idx) => 0f;

		public int CurrentClip { get => currentClip; set { currentClip = value; TimeMS = 0; } }
		public float CurrentClipLength => GetClipLength(currentClip);

		public Dictionary<string, int> CurrentClip_Values
		{
			get
			{
				clipValues.Clear();
				for (int i = 0; i < clipNames.Count; i++)
					clipValues[clipNames[i]] = i;
				return clipValues;
			}
		}

		/// <summary>Setting a name the animator does not have raises "clipEnd" instead.</summary>
		public string CurrentClipName
		{
			get => GetClipName(currentClip);
			set
			{
				int idx = GetClipIndex(value);
				if (idx >= 0)
					CurrentClip = idx;
				else
					DispatchEventCallbackDelegate?.Invoke(GetUid(), "clipEnd", 0);
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			FakeUpdate(World.DeltaTime.Seconds);
		}

		/// <summary>Moves the clip on by dt seconds; past its end it wraps when looping, else raises "clipEnd" once.</summary>
		public void FakeUpdate(float dt)
		{
			if (ended) return;
			timeMS += dt * 1000f * TimeScale;
			float lengthMS = CurrentClipLength * 1000f;
			if (timeMS < lengthMS) return;
			if (Loop && lengthMS > 0)
			{
				timeMS %= lengthMS;
				return;
			}
			ended = true;
			DispatchEventCallbackDelegate?.Invoke(GetUid(), "clipEnd", 0);
		}
	}
}
