/*
 * Plays a Cinematic's actor groups over a time range, either the whole cinematic or a named clip.
 * Each update advances by the world's delta and seeks every group to the current time.
 * Play(string) sets the active range and the Replay delegate used for looping, Stop ends playback,
 * and Play(float) only seeks. Track targets that implement ICinematicPlayable are told when
 * playback begins and ends.
 */
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using System.Linq;

namespace Ixtarex.Engine
{
	[Component("Animation/Cinematic", false)]
	[Scriptable]
	public class CinematicComponent : Component
	{
		private float time;

		private float timeBegin;

		private float timeEnd;

		private bool isPlaying;

		private System.Action Replay;

		private Cinematic cinematic = new Cinematic();

		public bool IsPlaying => isPlaying;

		[Browsable(false)]
		public Cinematic Cinematic
		{
			get
			{
				return cinematic;
			}
			set
			{
				cinematic = value;
				cinematic.Owner = this;
				// Once the component is created, a replaced cinematic is resolved immediately;
				// before that, OnCreate does it.
				if (base.Created)
				{
					PostResolveSourceNode();
				}
			}
		}

		[TemplateIgnore(true)]
		[Scriptable]
		public float Time
		{
			get
			{
				return time;
			}
			set
			{
				if (time != value)
				{
					// Setting Time seeks every actor group to that time without starting or
					// stopping playback.
					Play(value);
				}
			}
		}

		[TemplateIgnore]
		public float TimeBegin
		{
			get
			{
				return Cinematic.TimeBegin;
			}
			set
			{
				base.NotifySet(ref Cinematic.TimeBegin, value, "TimeBegin");
			}
		}

		[TemplateIgnore]
		public float TimeEnd
		{
			get
			{
				return Cinematic.TimeEnd;
			}
			set
			{
				base.NotifySet(ref Cinematic.TimeEnd, value, "TimeEnd");
			}
		}

		[TemplateIgnore]
		[Scriptable]
		public float TimeRatio
		{
			get
			{
				// This uses the active range fields set by Play, not the TimeBegin and TimeEnd
				// properties. With a range of 2..6, a time of 4 gives 0.5, and setting 0.5 seeks
				// to 4.
				return GameMath.Clamp01((time - timeBegin) / (timeEnd - timeBegin));
			}
			set
			{
				Time = timeBegin + (timeEnd - timeBegin) * GameMath.Clamp01(value);
			}
		}

		[TemplateIgnore]
		public string CurrentClip
		{
			get;
			private set;
		}

		public bool Loop
		{
			get;
			set;
		}

		public bool AutoPlay
		{
			get;
			set;
		}

		[Browsable(false)]
		public string Data
		{
			get;
			set;
		}

		[TemplateIgnore]
		public bool ShowTrajectories { get; set; } = true;


		public event System.EventHandler CinematicStart;

		public event System.EventHandler CinematicStop;

		public CinematicComponent()
		{
			cinematic.Owner = this;
		}

		protected override void OnCreate()
		{
			PostResolveSourceNode();
		}

		private void PostResolveSourceNode()
		{
			// Keeps only the actor groups that bind to this component's GameObject, and within
			// them only the tracks whose property references could be created. The query is lazy,
			// so ResolveGameObject runs again when ToList enumerates it.
			var resolved = from x in Cinematic.ActorGroups
						   where x.ResolveGameObject(GameObject)
						   select x;
			resolved.ForEach(delegate (ActorGroup ag)
			{
				var tracks = ag.Tracks.Where((Track x) => x.CreatePropertyReferences()).ToList();
				ag.Tracks.Clear();
				ag.Tracks.AddRange(tracks);
			});
			Cinematic.ActorGroups = resolved.ToList();
		}

		public override void OnStart()
		{
			BeginPlay();
			if (AutoPlay)
			{
				Play();
			}
		}

		public override void OnUpdate()
		{
			if (isPlaying)
			{
				// The current time is applied before it advances. At timeEnd the end pose is
				// applied exactly and playback stops, and if Loop is set, Replay restarts the same
				// clip. Replay is always set by then, because Play(string) is the only place that
				// sets isPlaying to true.
				if (time < timeEnd)
				{
					Play(time);
					time += base.World.DeltaTime.Seconds;
				}
				else
				{
					Play(timeEnd);
					Stop();
					if (Loop)
					{
						Replay();
					}
				}
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			Stop();
		}

		[Scriptable]
		public void Play(string clipName = null)
		{
			// A name not found in Clips leaves the current state untouched.
			Clip clip = string.IsNullOrEmpty(clipName) ? null : Cinematic.Clips.Find((Clip c) => c.Name == clipName);
			if (!string.IsNullOrEmpty(clipName) && clip == null)
			{
				return;
			}
			isPlaying = true;
			if (clip == null)
			{
				time = TimeBegin;
				timeBegin = TimeBegin;
				timeEnd = TimeEnd;
				CurrentClip = clipName;
			}
			else
			{
				time = clip.TimeBegin;
				timeBegin = clip.TimeBegin;
				timeEnd = clip.TimeEnd;
				CurrentClip = clipName;
			}
			// Captures the clip name so that a looping restart replays the same range.
			Replay = delegate
			{
				Play(clipName);
			};
			BeginPlay();
			this.CinematicStart?.Invoke(this, EventArgs.Empty);
		}

		private void BeginPlay()
		{
			foreach (Track track in Cinematic.AllTracks)
			{
				ICinematicPlayable playable = track.Property.Instance as ICinematicPlayable;
				if (playable != null && playable.Active)
				{
					playable.BeginPlay();
				}
			}
		}

		private void EndPlay()
		{
			foreach (Track track in Cinematic.AllTracks)
			{
				ICinematicPlayable playable = track.Property.Instance as ICinematicPlayable;
				if (playable != null && playable.Active)
				{
					playable.EndPlay();
				}
			}
		}

		[Scriptable]
		public void Stop(bool skipToEndOfClip = false)
		{
			if (isPlaying)
			{
				isPlaying = false;
				EndPlay();
				if (skipToEndOfClip)
				{
					Play(timeEnd);
				}
				this.CinematicStop?.Invoke(this, EventArgs.Empty);
				// A CinematicStop handler may start playback again, so the clip name is cleared
				// only if it did not.
				if (!isPlaying)
				{
					CurrentClip = null;
				}
			}
		}

		public void Play(float time)
		{
			this.time = time;
			foreach (ActorGroup actorGroup in Cinematic.ActorGroups)
			{
				actorGroup.Play(time);
			}
		}
	}

	[Component("Sub Cinematuc", true)]
	public class SubCinematicComponent : CinematicComponent
	{
	}
}
