/*
 * Plays a list of property-animation tracks against one shared clock. Each update advances Time by
 * the world's delta while the world is playing, or by the application's delta otherwise, and
 * passes Time multiplied by TimeSpeed to every track. Start and Stop both reset the clock to zero,
 * and Stop also applies the time-zero pose.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	[Scriptable]
	[Component("Animation/Animation", false)]
	public class AnimationComponent : Component
	{
		private bool started;

		/// <summary>
		/// This needs at least one track, because LINQ's Max throws on an empty list.
		/// </summary>
		public Time Length => Engine.Time.FromSeconds(Tracks.Max((AnimationTrack t) => t.Curve.ArgumentRange.Max));

		[TemplateIgnore(true)]
		public Time Time
		{
			get;
			set;
		}

		public float TimeSpeed
		{
			get;
			set;
		}

		[AllowNull(false)]
		public List<AnimationTrack> Tracks
		{
			get;
			set;
		}

		public AnimationComponent()
		{
			TimeSpeed = 1f;
			Tracks = new List<AnimationTrack>();
			started = false;
		}

		[Verb(ShowInContext = false)]
		public void Start()
		{
			Time = Engine.Time.Zero;
			started = true;
		}

		[Verb(ShowInContext = false)]
		public void Stop()
		{
			Time = Engine.Time.Zero;
			started = false;
			UpdateTracks(Engine.Time.Zero);
		}

		public override void OnStart()
		{
			Start();
		}

		public override void OnStop()
		{
			Stop();
		}

		public override void OnEditorUpdate()
		{
			// The normal update runs here only while the world is not running, so the animation
			// previews in the editor.
			if (!base.World.IsRunning)
			{
				OnUpdate();
			}
		}

		public override void OnUpdate()
		{
			// Null entries are replaced by default tracks before UpdateTracks calls into each one.
			for (int i = 0; i < Tracks.Count; i++)
			{
				if (Tracks[i] == null)
				{
					Tracks[i] = new AnimationTrack();
				}
			}
			if (started)
			{
				if (base.World.PlayMode == PlayMode.Playing)
				{
					Time += base.World.DeltaTime;
				}
				else
				{
					Time += GameApplication.Instance.ApplicationDeltaTime;
				}
				UpdateTracks(Time);
			}
		}

		private void UpdateTracks(Time time)
		{
			foreach (AnimationTrack track in Tracks)
			{
				track.Update(this, time * TimeSpeed);
			}
		}

		public void AddAutoKey()
		{
			foreach (AnimationTrack track in Tracks)
			{
				track.AddAutoKey(this, Time);
			}
		}
	}
}
