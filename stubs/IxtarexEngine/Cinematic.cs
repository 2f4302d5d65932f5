// Stand-in for the engine's cinematic data of Ixtarex.Engine: clips (named time spans) and actor groups whose tracks
// drive properties of the objects they are bound to, by curves over time.
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public class Clip
	{
		public string Name { get; set; }
		public float TimeBegin { get; set; }
		public float TimeEnd { get; set; }
	}

	/// <summary>A track: a property path (from its group's object) and the curve of the value over time.</summary>
	public class Track
	{
		public string PropertyPath { get; set; }
		public Curve Curve { get; set; } = new Curve();
		public ActorGroup Group { get; internal set; }
		public PropertyReference Property { get; private set; }

		/// <summary>Binds the track to its property; false when the path leads nowhere.</summary>
		public bool CreatePropertyReferences()
		{
			var go = Group?.GameObject;
			Property = go == null ? null : new PathQuery(PropertyPath).FindComponents(go)
				.Select(c => new PropertyReference(c, PropertyPath.Substring(PropertyPath.LastIndexOf('.') + 1)))
				.FirstOrDefault(r => r.MemberInfo != null);
			return Property != null;
		}

		public void Play(float time)
		{
			if (Property != null && Property.ValueType == typeof(float))
				Property.SetValue(Curve.Evaluate(time));
		}
	}

	/// <summary>The tracks bound to one object (found by path from the cinematic's object).</summary>
	public class ActorGroup
	{
		readonly List<Track> tracks = new List<Track>();

		public string ObjectPath { get; set; } = "";
		public GameObject GameObject { get; private set; }
		public List<Track> Tracks => tracks;

		public void AddTrack(Track track) { track.Group = this; tracks.Add(track); }

		public bool ResolveGameObject(GameObject owner)
		{
			GameObject = owner.FindObject(ObjectPath);
			foreach (var t in tracks) t.Group = this;
			return GameObject != null;
		}

		public void Play(float time)
		{
			foreach (var t in tracks) t.Play(time);
		}
	}

	public class Cinematic
	{
		public float TimeBegin;
		public float TimeEnd;
		public Component Owner { get; set; }
		public List<ActorGroup> ActorGroups { get; set; } = new List<ActorGroup>();
		public List<Clip> Clips { get; set; } = new List<Clip>();
		public IEnumerable<Track> AllTracks => ActorGroups.SelectMany(g => g.Tracks);
	}
}
